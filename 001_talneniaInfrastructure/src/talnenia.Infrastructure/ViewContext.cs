namespace talnenia.Infrastructure
{
    /// <summary>
    /// A view to display: the contract name of its export (or a title), the content/region it goes in, the event
    /// published once it is displayed (may be null) and the payload of that event.
    /// </summary>
    public class ViewContext
    {
        public ViewContext(string viewName, string content, ActivateViewEvent viewEvent, int payload)
        {
            ViewName = viewName;
            Content = content;
            Event = viewEvent;
            Payload = payload;
        }

        public string ViewName { get; private set; }

        public string Content { get; private set; }

        public ActivateViewEvent Event { get; private set; }

        public int Payload { get; private set; }
    }
}
