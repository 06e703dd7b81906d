using System.Windows.Input;

namespace SystemMechanic.Dashboard.AppViewModel
{
    /// <summary>
    /// The alert button on a product button: its command, its text and whether it shows.
    /// </summary>
    public class AlertButton
    {
        public AlertButton(ICommand command, string text, bool isVisible)
        {
            Command = command;
            Text = text;
            IsVisible = isVisible;
        }

        public ICommand Command { get; private set; }

        public string Text { get; private set; }

        public bool IsVisible { get; private set; }
    }
}
