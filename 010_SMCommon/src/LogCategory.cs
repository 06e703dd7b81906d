using System;
using System.Runtime.CompilerServices;

namespace talnenia.Controller
{
	// Token: 0x02000D9C RID: 3484
	public enum LogCategory
	{
		// Token: 0x04004F93 RID: 20371
		Debug,
		// Token: 0x04004F94 RID: 20372
		Exception,
		// Token: 0x04004F95 RID: 20373
		Info,
		// Token: 0x04004F96 RID: 20374
		Warn,
		/// <summary>
		/// These are aliases: Error equals Exception, and Verbose equals Debug.
		/// </summary>
		Information = Info,
		Error = Exception,
		Verbose = Debug
	}
}
