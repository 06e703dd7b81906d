using talnenia.SDK.Interop;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace talnenia.SDKModels
{
	public class SecurityInfoTool : ToolModelBase
	{
		public SecurityInfoTool(string profileName = "recommended") : base(ToolEnum.SecurityInfo, profileName) { }

		public SecurityInfoToolResult EnableWindowsFirewall()
		{
			return (SecurityInfoToolResult)PerformAction(ActionEnum.Enable);
		}

		public SecurityInfoToolResult DisableWindowsFirewall()
		{
			return (SecurityInfoToolResult)PerformAction(ActionEnum.Disable);
		}
	}

	public class SecurityInfoToolResult : ToolResultModelBase
	{
		public bool? WindowsFwEnabled            { get; set; }
		public bool? WindowsFwUseDomainPolicy    { get; set; }
		public string InstalledAntiMalwareName   { get; set; }
		public string DisabledAntiMalwareName    { get; set; }
		public bool? AntivirusExists             { get; set; }
		public bool? AntispywareExists           { get; set; }
		public FirewallItemList   FWList         { get; set; }
		public AntivirusItemList  AVList         { get; set; }
		public AntiSpywareItemList ASList        { get; set; }

		public SecurityInfoToolResult(object RawResult, ToolResultModelBase parent = null) : base(RawResult, parent) { }

		public override void Deserialize()
		{
			base.Deserialize();

			if (this.RawData is JObject)
			{
				dynamic rawData = this.RawData;
				this.AntivirusExists = false;
				this.FWList        = new FirewallItemList (rawData.firewall);
				this.AVList        = new AntivirusItemList(rawData.antivirus);
				this.ASList        = new AntiSpywareItemList(rawData.antispyware);

				foreach (var fw in this.FWList)
				{
					this.WindowsFwEnabled = (fw.State == SecurityProductState.On);
					this.WindowsFwUseDomainPolicy = fw.UseDomainPolicy;
				}
				string sep = "";
				string sep2 = "";
				for (int i = 0; i < this.AVList.Count; i++)
				{
					if (this.AVList[i].Enabled)
					{
						this.InstalledAntiMalwareName += sep + this.AVList[i].DisplayName;
						sep = ", ";
					}
					else
					{
						this.DisabledAntiMalwareName += sep2 + this.AVList[i].DisplayName;
						sep2 = ", ";
					}
				}
                this.AntivirusExists = (this.AVList.Count > 0);
                this.AntispywareExists = (this.ASList.Count > 0);
			}
		}
	}

	public class FirewallItem
	{
		public string DisplayName { get; }
		public SecurityProductState State { get; }
		public bool Enabled { get; }
		public bool IsWindowsFW { get; }
		public bool UseDomainPolicy { get; }

		public FirewallItem(object item)
		{
			Enabled = false;
			IsWindowsFW = false;
			UseDomainPolicy = false;

			dynamic dynm = item;
			this.DisplayName = dynm.display_name;
			this.State       = (SecurityProductState)dynm.state;
			if (dynm.enabled is JValue)
			{
				this.Enabled     = dynm.enabled;
			}
			if (dynm.is_windows_fw is JValue)
			{
				this.IsWindowsFW = dynm.is_windows_fw;
			}
			if (dynm.use_domain_policy is JValue)
			{
				this.UseDomainPolicy = dynm.use_domain_policy;
			}
		}
	}

	public class FirewallItemList : List<FirewallItem>
	{
		public FirewallItemList(object items)
		{
			if (items is JArray)
			{
				dynamic itemsNode = items;
				foreach (var item in itemsNode)
				{
					this.Add(new FirewallItem(item));
				}
			}
		}
	}
}
