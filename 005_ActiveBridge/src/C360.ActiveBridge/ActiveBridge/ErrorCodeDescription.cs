/*
 * Plain holder for an error's title, subtitle and description text.
 */
namespace MELBETIX.ActiveBridge
{
    public class ErrorCodeDescription
    {
        public string Title;
        public string Subtitle;
        public string Description;
    }
}
