using System.Linq;
using Newtonsoft.Json.Linq;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Xunit;

namespace SystemMechanic.Tests.SDKModels
{
    /// <summary>
    /// The rules the tool results apply to the engine's JSON.
    /// </summary>
    public class ResultParsingTests
    {
        private const string Junk = @"{'tool_id':50,'action':1,'error_code':0,'time_stamp':'2024-01-01T00:00:00','tools':[
            {'tool_id':1,'action':1,'error_code':0,'time_stamp':'2024-01-01T00:00:00','items':[{'file':'a','size':10},{'file':'b','size':20}]},
            {'tool_id':2,'action':1,'error_code':0,'time_stamp':'2024-01-01T00:00:00','items':[{'file':'c','size':40}]}]}";

        [Theory]
        [InlineData("", true, true, 3, 70)]
        [InlineData("a", null, null, 2, 60)]
        [InlineData("ab", false, null, 1, 40)]
        [InlineData("abc", false, false, 0, 0)]
        public void SelectionIsTriStateUpTheTreeAndSumsCountOnlySelectedItems(string deselected, bool? firstTool, bool? whole, long items, long size)
        {
            var result = new JunkCleanerToolResult(JObject.Parse(Junk));

            foreach (BaseProblemItem item in result.Tools.SelectMany(t => t.Items).Where(i => deselected.Contains(i.DisplayName)))
            {
                item.IsSelected = false;
            }

            Assert.Equal(firstTool, result.Tools[(ToolEnum)1].IsSelected);
            Assert.Equal(whole, result.IsSelected);
            Assert.Equal(items, result.ItemsSelected);
            Assert.Equal(size, result.SizeSelected);
        }

        [Theory]
        [InlineData(0.0, 0)]
        [InlineData(9.0, 5)]
        [InlineData(25.0, 20)]
        public void DefragFragmentationIsShownInTensAndSmallValuesAsFive(double fragmentation, int percent)
        {
            var drive = new DiskDefragItem(new JObject { ["drive"] = "C:", ["file_fragmentation"] = fragmentation }, null);

            Assert.Equal(percent, drive.FileFragmentationPercent);
        }

        [Theory]
        [InlineData(0, 0, "Example Inc", 9, false, -1, "50%", TUDCategory.UserChoiceUnknown)]
        [InlineData(3, 30, "Example Inc", 6, true, 30, "70%", TUDCategory.UserChoiceUnknown)]
        [InlineData(8, 100, "Example Inc", 1, true, -1, "50%", TUDCategory.UserChoiceUnknown)]
        [InlineData(5, 40, "talnenia technologies, LLC", 4, true, 40, "60%", TUDCategory.Unknown)]
        public void StartupItemImpactRankAndCategoryFollowTheEngineValues(int impact, int rank, string publisher,
            int shownImpact, bool showImpact, int socialRank, string communityChoice, TUDCategory category)
        {
            var item = new StartupRegistryItem(new JObject
            {
                ["display_name"] = "Updater",
                ["impact_score"] = impact,
                ["social_rank"] = rank,
                ["publisher"] = publisher,
                ["category"] = (int)TUDCategory.UserChoiceUnknown,
                ["enabled"] = true,
                ["file_exists"] = true,
            }, null);

            Assert.Equal(shownImpact, item.ImpactScore);
            Assert.Equal(showImpact, item.ShowImpactProgress);
            Assert.Equal(socialRank, item.SocialRank);
            Assert.Equal(communityChoice, item.CommunityChoice);
            Assert.Equal(category, item.Category);
        }
    }
}
