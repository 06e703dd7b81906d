/*
 * Shows an HTML notification in a small window at the bottom-right of the screen, or ends the
 * process when it should not appear. The constructor checks the user settings, records the display
 * time, reads the XML content (HTML, size and blackout hours) and places the window. The Loaded
 * handler loads the HTML and grows the browser into view. The LoadCompleted handler restarts the
 * close timer and hooks mouse events that pause it. Every exit path goes through CloseApp, which
 * ends the whole process.
 */
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Controller.TUDs;
using talnenia.Resources.Resources;
using mshtml;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Xml.XPath;
using System.Windows.Media.Animation;
using talnenia.Controller.RequestHub;
using talnenia.EntitlementDefinitions.Entitlements;
using System.Diagnostics.CodeAnalysis;

namespace MELBETIX.ActiveBridge
{
    /// <summary>
    /// Interaction logic for AMessengerMainWindow.xaml
    /// </summary>
    public partial class AMessengerMainWindow : Window
    {
        #region Variables

        private int ToasterHeight = 0;
        private int ToasterWidth = 0;
        private int ToasterDisplaySeconds = 0;
        bool isToasterTime = false;

        #endregion

        string ToasterDisplayContent = string.Empty;
        DispatcherTimer Timer = new DispatcherTimer();

        public AMessengerMainWindow()
        {
            InitializeComponent();

            // Skips the toaster when desktop messages are off or the last display date is within
            // range 1; local launch mode ignores both checks.
            if (!UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.DisplayDesktopMessages)
                   || Utils.IsDateWithinRange(UserDataTableColumns.ToasterDisplayDate, 1))
            {
                if (!AMessengerMode.IsLaunchToasterLocally)
                {
                    CloseApp();
                }
            }

            // The display date is saved before any content check, so a later exit in this
            // constructor still counts as a display.
            String currentTicks = Utils.DateTimeNow.Ticks.ToString();
            UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, UserDataTableColumns.ToasterDisplayDate, currentTicks);

            string toasterData = Utils.GetToasterContent();

            if (AMessengerMode.IsLaunchToasterLocally)
            {
                // Local mode still calls GetToasterContent, then replaces its result with the text
                // of the configured file.
                toasterData = File.ReadAllText(AMessengerMode.ToasterLocalString);
            }

            if (string.IsNullOrEmpty(toasterData))
            {
                CloseApp();
            }

            try
            {
                // Create XMLDocument.
                XPathDocument xPathDocument = new XPathDocument(new StringReader(toasterData));

                // Create the XPathNavigator from the document
                XPathNavigator navigator = xPathDocument.CreateNavigator();

                // Use the XPathNavigator SelectSingleNode method to fetch a single node from the document based on XPath.
                XPathNavigator newsNode = navigator.SelectSingleNode("/Root/HintsHtml");
                XPathNavigator heightNode = navigator.SelectSingleNode("/Root/Height");
                XPathNavigator widthNode = navigator.SelectSingleNode("/Root/Width");
                XPathNavigator blackoutHourNode = navigator.SelectSingleNode("/Root/BlackoutHours");

                // If the HintsHtml node is missing, newsNode is null and this line throws; the
                // catch below logs the error and exits.
                ToasterDisplayContent = newsNode.Value;

                int height = 0;
                // A missing or non-integer Height leaves ToasterHeight at 0, which the size check
                // below treats as a reason to exit.
                if (heightNode != null && int.TryParse(heightNode.Value, out height))
                {
                    this.ToasterHeight = height;
                }

                int width = 0;
                if (widthNode != null && int.TryParse(widthNode.Value, out width))
                {
                    this.ToasterWidth = width;
                }

                if (this.ToasterHeight == 0 || this.ToasterWidth == 0)
                {
                    CloseApp();
                }

                Titletext.Text = AppProperties.Instance.ApplicationDisplayName;

                // A value of 0 here means TimerTick never closes the window, so it stays until the
                // close button is pressed.
                this.ToasterDisplaySeconds = EntitlementController.ToasterDisplaySeconds;

                // int.TryParse writes 0 on failure, so an unparsable BlackoutHours also falls back
                // to 72 through the check below.
                int toasterBlackoutHour = 72;
                int toasterBlackoutHours = 0;

                if (blackoutHourNode != null)
                {
                    int.TryParse(blackoutHourNode.Value, out toasterBlackoutHour);
                }

                if (toasterBlackoutHour <= 0)
                {
                    toasterBlackoutHour = 72;
                }

                if (toasterBlackoutHour > 0)
                {
                    // The value passed on is the node value times 60. For example, the default 72
                    // becomes 4320.
                    toasterBlackoutHours = toasterBlackoutHour * 60;
                }

                isToasterTime = Utils.ToasterNextStart(toasterBlackoutHours);

                if (AMessengerMode.IsLaunchToasterLocally)
                {
                    // Local mode forces display regardless of ToasterNextStart and logs the
                    // request, file name and content for inspection.
                    this.isToasterTime = true;
                    CommonUtil.Log("Toaster Request: " + Utils.GetRequest(ServiceType.Toaster), "");
                    CommonUtil.Log("The Toaster test file name: " + AMessengerMode.ToasterLocalString, "");
                    CommonUtil.Log("Toaster content: " + ToasterDisplayContent, "");
                }

                if (!this.isToasterTime)
                {
                    CloseApp();
                }

                Rect workingArea = SystemParameters.WorkArea;
                this.Left = workingArea.Right - ToasterWidth;
                // Anchors the window to the bottom-right of the work area, 28 units above the
                // edge. For example, Right 1920, Bottom 1040 and a 400×300 toaster give Left 1520
                // and Top 712.
                this.Top = workingArea.Bottom - ToasterHeight - 28;

                StartCloseTimer();
            }
            catch (Exception ex)
            {
                CommonUtil.Log("Toaster Exception: ", ex);
                CloseApp();
            }
        }

        private void HintsBrowser_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs before NavigateToString so the browser setting is in place when the content
            // loads.
            BrowserHelper.FixBrowserVersion();

            HintsBrowser.NavigateToString(ToasterDisplayContent);

            Storyboard ScaleBrowserUpToDown = this.FindResource("ScaleBrowserUpToDown") as Storyboard;
            Storyboard ScaleBrowserDownToUp = this.FindResource("ScaleBrowserDownToUp") as Storyboard;
            Storyboard ScaleBrowserLeftToRight = this.FindResource("ScaleBrowserLeftToRight") as Storyboard;
            Storyboard ScaleBrowserRightToLeft = this.FindResource("ScaleBrowserRightToLeft") as Storyboard;

            // The browser grows from 1 to the toaster height and width over 0.3 s. Only the
            // growing storyboards are started here; the shrinking ones get their animations but
            // are not begun.
            DoubleAnimation heightAnimation = new DoubleAnimation(1, ToasterHeight, new Duration(TimeSpan.Parse("0:0:0.3")));
            Storyboard.SetTargetProperty(heightAnimation, new PropertyPath(FrameworkElement.HeightProperty));
            Storyboard.SetTarget(heightAnimation, HintsBrowser);
            ScaleBrowserUpToDown.Children.Add(heightAnimation);
            ScaleBrowserUpToDown.Begin();

            DoubleAnimation heightAnimation2 = new DoubleAnimation(ToasterHeight, 1, new Duration(TimeSpan.Parse("0:0:0.3")));
            Storyboard.SetTargetProperty(heightAnimation2, new PropertyPath(FrameworkElement.HeightProperty));
            Storyboard.SetTarget(heightAnimation2, HintsBrowser);
            ScaleBrowserDownToUp.Children.Add(heightAnimation2);

            DoubleAnimation widthAnimation = new DoubleAnimation(1, ToasterWidth, new Duration(TimeSpan.Parse("0:0:0.3")));
            Storyboard.SetTargetProperty(widthAnimation, new PropertyPath(FrameworkElement.WidthProperty));
            Storyboard.SetTarget(widthAnimation, HintsBrowser);
            ScaleBrowserLeftToRight.Children.Add(widthAnimation);
            ScaleBrowserLeftToRight.Begin();

            DoubleAnimation widthAnimation2 = new DoubleAnimation(ToasterWidth, 1, new Duration(TimeSpan.Parse("0:0:0.3")));
            Storyboard.SetTargetProperty(widthAnimation2, new PropertyPath(FrameworkElement.WidthProperty));
            Storyboard.SetTarget(widthAnimation2, HintsBrowser);
            ScaleBrowserRightToLeft.Children.Add(widthAnimation2);
        }

        private void HintsBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            // The content is shown now: it stays up for the whole display time.
            Timer.Stop();
            Timer.Start();

            // It pauses while the mouse is over the document.
            Guid events = typeof(HTMLDocumentEvents2).GUID;
            ((IConnectionPointContainer)HintsBrowser.Document).FindConnectionPoint(ref events, out IConnectionPoint point);
            // Registers a sink on the document's HTMLDocumentEvents2 connection point, so mouse
            // over and mouse out reach the handlers below.
            point.Advise(new HTMLDocumentEvents2Sink { MouseOver = MouseOverEventHandler, MouseOut = MouseOutEventHandler }, out int cookie);
        }

        /// <summary>
        /// Environment.Exit ends the process, so nothing after a CloseApp call in the constructor
        /// runs.
        /// </summary>
        private void CloseApp()
        {
            Close();
            Environment.Exit(0);
        }

        /// <summary>
        /// The Tick handler is attached only here. With ToasterDisplaySeconds of 0 the interval is
        /// zero, and TimerTick detaches without closing.
        /// </summary>
        private void StartCloseTimer()
        {
            // First, initialize the Timer object.
            Timer.Interval = TimeSpan.FromSeconds(ToasterDisplaySeconds);
            Timer.Tick += TimerTick;
            Timer.Start();
        }

        /// <summary>
        /// Stops and detaches on the first tick, so later Start calls from the mouse handlers no
        /// longer reach this method.
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            DispatcherTimer timer = (DispatcherTimer)sender;
            timer.Stop();
            timer.Tick -= TimerTick;
            if (ToasterDisplaySeconds > 0)
            {
                CloseApp();
            }
        }

        private void MouseOverEventHandler(IHTMLEventObj e)
        {
            // Holding the mouse over the HTML freezes the countdown, so the toaster does not close
            // while being read.
            Timer.Stop();
        }

        private void CloseDialogbutton1_Click(object sender, RoutedEventArgs e)
        {
            CloseApp();
        }

        private void MouseOutEventHandler(IHTMLEventObj e)
        {
            // Start after Stop counts the full interval again, so leaving the content gives the
            // whole display time anew.
            Timer.Start();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user drag the borderless window by pressing the left mouse button anywhere
            // on it.
            this.DragMove();
        }
    }
}
