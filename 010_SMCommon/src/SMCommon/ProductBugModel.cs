/*
 * Carries the four text sections of a bug report, which ProductBugReport fills and serializes to
 * JSON as a single object.
 */
namespace talnenia.Controller
{
    public class ProductBugModel
    {
        /// <summary>
        /// Fields start as empty strings rather than null, so an unset section serializes as an
        /// empty string.
        /// </summary>
        private string productInfo = "";
        private string headerInfo = "";
        private string bugInfo = "";
        private string processList = "";

        public string ProductInfo
        {
            get { return this.productInfo; }
            set { this.productInfo = value; }
        }

        public string HeaderInfo
        {
            get { return this.headerInfo; }
            set { this.headerInfo = value; }
        }

        public string BugInfo
        {
            get { return this.bugInfo; }
            set { this.bugInfo = value; }
        }

        public string ProcessList
        {
            get { return this.processList; }
            set { this.processList = value; }
        }
    }
}
