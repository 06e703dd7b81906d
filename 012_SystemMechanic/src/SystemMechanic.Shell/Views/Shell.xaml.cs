namespace SystemMechanic.Views
{
	using System;
	using System.Linq;
	using System.Threading;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Interop;

	using Microsoft.Practices.Prism.Logging;

	using talnenia.Infrastructure;
	using talnenia.Resources;

	using SystemMechanic.ViewModels;

	[System.ComponentModel.Composition.Export]
	public partial class Shell : Window
	{
		private bool mRestoreIfMove = false;		// set when a maximized window is about to be dragged

		private int WindowHeight = Convert.ToInt32(SystemParameters.PrimaryScreenHeight);
		private int WindowWidth = Convert.ToInt32(SystemParameters.PrimaryScreenWidth);

		public Shell()
		{
			InitializeComponent();
			// The UI culture follows the thread's current culture, so resources resolve for the
			// user's locale.
			CultureManager.UICulture = Thread.CurrentThread.CurrentCulture;
			// SourceInitialized fires once, when the native window is created, so it must be
			// subscribed here in the constructor, before the window is shown.
			this.MainWindow.SourceInitialized += Shell_SourceInitialized;
		}

		/// <summary>
		/// Fixes the issue when a window is maximized, it will not take up the whole work
		/// area of the screen.
		/// </summary>
		private void Shell_SourceInitialized(object sender, EventArgs e)
		{
			// The native handle exists from this event onward, so the hook is added once per
			// window.
			System.IntPtr handle = (new WindowInteropHelper(this)).Handle;
			HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(talnenia.Infrastructure.NativeMethods.MaximizedSizeFixWindowProc));
		}

		/// <summary>
		/// Supplied by composition; the getter yields null if the DataContext is not a
		/// ShellViewModel.
		/// </summary>
		[System.ComponentModel.Composition.Import]
		ShellViewModel ViewModel
		{
			get { return this.DataContext as ShellViewModel; }
			set { this.DataContext = value; }
		}

		#region Window Sizing Support -----------------------------------------------

		/// <summary>
		/// Handle resizing (sizesouth) event. This allows us to avoid using the provided
		/// .NET handles which just end up looking ugly. 
		/// </summary>
		private void OnSizeSouth(object sender, MouseButtonEventArgs e)
		{
			Window window = this;

			if (window != null)
			{
				WindowInteropHelper wih = new WindowInteropHelper(window);
				// Hands the resize to the native drag loop. The other edge and corner handlers
				// differ only in the SizingAction they pass.
				talnenia.Infrastructure.NativeMethods.DragSize(wih.Handle, talnenia.Infrastructure.SizingAction.SizeSouth);
			}
		}

		/// <summary>
		/// Handle resizing (sizenorth) event. This allows us to avoid using the provided
		/// .NET handles which just end up looking ugly. 
		/// </summary>
		private void OnSizeNorth(object sender, MouseButtonEventArgs e)
		{
			Window window = this;

			if (window != null)
			{
				WindowInteropHelper wih = new WindowInteropHelper(window);
				talnenia.Infrastructure.NativeMethods.DragSize(wih.Handle, talnenia.Infrastructure.SizingAction.SizeNorth);
			}
		}

		/// <summary>
		/// Handle resizing (sizeeast) event. This allows us to avoid using the provided
		/// .NET handles which just end up looking ugly. 
		/// </summary>
		private void OnSizeEast(object sender, MouseButtonEventArgs e)
		{
			Window window = this;

			if (window != null)
			{
				WindowInteropHelper wih = new WindowInteropHelper(window);
				talnenia.Infrastructure.NativeMethods.DragSize(wih.Handle, talnenia.Infrastructure.SizingAction.SizeEast);
			}
		}

		/// <summary>
		/// Handle resizing (sizewest)  event. This allows us to avoid using the provided
		/// .NET handles which just end up looking ugly. 
		/// </summary>
		private void OnSizeWest(object sender, MouseButtonEventArgs e)
		{
			Window window = this;

			if (window != null)
			{
				WindowInteropHelper wih = new WindowInteropHelper(window);
				talnenia.Infrastructure.NativeMethods.DragSize(wih.Handle, talnenia.Infrastructure.SizingAction.SizeWest);
			}
		}

		/// <summary>
		/// Handle resizing (northwest) event. This allows us to avoid using the provided
		/// .NET handles which just end up looking ugly.
		/// </summary>
		private void OnSizeNorthWest(object sender, MouseButtonEventArgs e)
		{
			Window window = this;

			if (window != null)
			{
				WindowInteropHelper wih = new WindowInteropHelper(window);
				talnenia.Infrastructure.NativeMethods.DragSize(wih.Handle, talnenia.Infrastructure.SizingAction.SizeNorthWest);
			}
		}

		/// <summary>
		/// Handle resizing (northeast) event. This allows us to avoid using the provided
		/// .NET handles which just end up looking ugly.
		/// </summary>
		private void OnSizeNorthEast(object sender, MouseButtonEventArgs e)
		{
			Window window = this;

			if (window != null)
			{
				WindowInteropHelper wih = new WindowInteropHelper(window);
				talnenia.Infrastructure.NativeMethods.DragSize(wih.Handle, talnenia.Infrastructure.SizingAction.SizeNorthEast);
			}
		}

		/// <summary>
		/// Handle resizing (southeast) event. This allows us to avoid using the provided
		/// .NET handles which just end up looking ugly.
		/// </summary>
		private void OnSizeSouthEast(object sender, MouseButtonEventArgs e)
		{
			Window window = this;

			if (window != null)
			{
				WindowInteropHelper wih = new WindowInteropHelper(window);
				talnenia.Infrastructure.NativeMethods.DragSize(wih.Handle, talnenia.Infrastructure.SizingAction.SizeSouthEast);
			}
		}

		/// <summary>
		/// Handle resizing (southwest) event. This allows us to avoid using the provided
		/// .NET handles which just end up looking ugly.
		/// </summary>
		private void OnSizeSouthWest(object sender, MouseButtonEventArgs e)
		{
			Window window = this;

			if (window != null)
			{
				WindowInteropHelper wih = new WindowInteropHelper(window);
				talnenia.Infrastructure.NativeMethods.DragSize(wih.Handle, talnenia.Infrastructure.SizingAction.SizeSouthWest);
			}
		}

		#endregion Window Sizing Support --------------------------------------------
		#region Custom Title Bar support --------------------------------------------
		// http://www.codeproject.com/KB/WPF/CustomWPFWindow_1.aspx
		// http://www.codeproject.com/KB/WPF/CustomWPFWindowStyle.aspx
		// http://stackoverflow.com/questions/3555556/silverlight-automatic-maximize-schrinking-window-to-fit-screen-size-cannot-bypa
		/// <summary>
		/// Handles left button down over the titlebar. We are implementing our
		/// own titlebars. If this is a double-click, maximize the window. Otherwise, 
		/// this is either the beginning of a window move or it is the start of a window
		/// title drag that has a maximized window restored. We need to support both.
		/// </summary>
		private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				// A double-click toggles maximized and normal, then returns so the second press
				// does not start a drag.
				if (e.ClickCount == 2)
				{
					WindowState = (WindowState == System.Windows.WindowState.Maximized
						? System.Windows.WindowState.Normal : System.Windows.WindowState.Maximized);

					return;
				}

				// Restoring is deferred to the first mouse move, so a single click on a maximized
				// title bar leaves it maximized.
				if (WindowState == System.Windows.WindowState.Maximized)
				{
					mRestoreIfMove = true;

					return;
				}

				// DragMove returns only when the button is released. If the left button is no
				// longer down, the exception is swallowed below.
				DragMove();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Handles mouse left button up over the title bar. 
		/// </summary>
		private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Cleared so that a later move without a press does not restore the window.
			mRestoreIfMove = false;
		}

		/// <summary>
		/// Handles mouse move over the titlebar. This is a window move operation.
		/// If the window has previously been maximized, it must have its bounds
		/// restored in order to function correctly. 
		/// </summary>
		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			if (!mRestoreIfMove)
			{
				return;
			}

			// Cleared before restoring so the restore runs once per press. DragMove then handles
			// the rest of the drag.
			mRestoreIfMove = false;

			NATIVE_POINT pt = new NATIVE_POINT();

			try
			{
				// When dragging the window down from the maximized position, the size of
				// the window must be restored before calling DragMove.
				var percentHorizontal = (e.GetPosition(this).X / this.ActualWidth);
				var targetHorizontal = RestoreBounds.Width * percentHorizontal;

				var percentVertical = (e.GetPosition(this).Y / this.ActualHeight);
				var targetVertical = RestoreBounds.Height * percentVertical;
				
				WindowState = System.Windows.WindowState.Normal;

				// GetCursorPos gives screen coordinates in device pixels.
				NativeMethods.GetCursorPos(ref pt);

				// Left and Top are in device-independent units. At 144 DPI, pixel 1500 becomes
				// 1500 × 96 / 144 = 1000.
				Point cursor = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice.Transform(new Point(pt.X, pt.Y));

				// Places the restored window so the cursor keeps the same relative spot on the
				// title bar.
				Left = cursor.X - targetHorizontal;
				Top = cursor.Y - targetVertical;

				DragMove();
			}
			catch
			{
			}
		}
		#endregion Custom Title Bar support -----------------------------------------
	}
}
