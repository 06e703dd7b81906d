using System.Reflection;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Resources;

namespace SMCommon.Properties
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	[DebuggerNonUserCode]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Resources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new ResourceManager("SMCommon.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return resourceCulture;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				resourceCulture = value;
			}
		}

		internal static byte[] AppDB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (byte[])ResourceManager.GetObject(SMCommon.StringTable.Get(1680), resourceCulture);
			}
		}
	}
}
