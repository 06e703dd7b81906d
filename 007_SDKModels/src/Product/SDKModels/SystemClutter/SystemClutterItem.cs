/*
 * Problem item for system clutter results; construction goes wholly to BaseProblemItem, and
 * Location is never set here.
 */
namespace talnenia.SDKModels
{
    public class SystemClutterItem : BaseProblemItem
    {
        #region Properties

        public string Location { get; private set; }
        #endregion

        public SystemClutterItem(object item, ToolResultModelBase parent)
            : base(item, parent)
        {            
        }
    }
}
