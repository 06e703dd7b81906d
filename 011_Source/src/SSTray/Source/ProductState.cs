namespace talnenia.Common
{
	/// <summary>
	/// The product state reported to the Windows Security Center (WSC_SECURITY_PRODUCT_STATE)
	/// </summary>
	public enum ProductState
	{
		ON = 0,
		SHOOZE = 2
	}
}
