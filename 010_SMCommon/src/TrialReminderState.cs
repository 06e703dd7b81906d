using System.Runtime.CompilerServices;

namespace talnenia.Controller
{
	// Token: 0x02000DA1 RID: 3489
	public enum TrialReminderState
	{
		// Token: 0x04004FAE RID: 20398
		Off,
		// Token: 0x04004FAF RID: 20399
		Orange,
		// Token: 0x04004FB0 RID: 20400
		Red,
		// Token: 0x04004FB1 RID: 20401
		Expired,
		Yellow = Orange,
		SecondOrange = Orange,
		FirstRed = Red,
		/// <summary>
		/// SecondRed is the only alias with its own value, 4, one past Expired.
		/// </summary>
		SecondRed = 4,
		PostTrial = Expired
	}
}
