/*
 * Backs a privacy page with four selectors (location, SmartScreen, feedback, telemetry) that are
 * read and changed through a PrivacyShieldTool. On PrivacyShieldSelectedEvent, a fresh tool is
 * analyzed on a worker thread, the selector indices are loaded from the results, and the shared
 * fixAttempt flag turns false. After that, each selector setter records one pending change, clears
 * the others and, if the index changed, reruns PerformToolAction to apply it.
 */
namespace SM.Tools.Wizards.ViewModels
{
	using talnenia;
	using talnenia.Common;
	using talnenia.Infrastructure;
	using talnenia.SDK.Interop;
	using talnenia.SDKModels;
	using Microsoft.Practices.Prism.Commands;
	using Microsoft.Practices.Prism.Events;
	using Microsoft.Practices.Prism.ViewModel;
	using System;
	using System.ComponentModel.Composition;
	using System.Threading.Tasks;
	using System.Windows.Input;
	using AppContext = talnenia.Infrastructure.AppContext;

	[Export(typeof(PrivacyShieldViewModel))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class PrivacyShieldViewModel : NotificationObject
	{
		private PrivacyShieldTool ToolModel;
		/// <summary>
		/// True makes the next PerformToolAction analyze and refresh the selectors; false makes it
		/// apply the pending issue_* values. It turns false only after an analysis returns results.
		/// </summary>
		private bool fixAttempt;
		/// <summary>
		/// Pending changes: null, or an empty string for SmartScreen, means nothing to apply. The
		/// setters keep at most one of the four set.
		/// </summary>
		private bool? issue_telemetry_enabled;
		private bool? issue_feedback_enabled;
		private string issue_smartscreen_status;
		private bool? issue_location_enabled;
		/// <summary>
		/// Set from the event's tool id; when true, leaving the page requests reanalysis.
		/// </summary>
		private bool loadOutcomes;
		private IEventAggregator _eventAggregator;
		private ICommand _exitButtonCommand;
		private string txtHeaderToolName;
		private string txtHeaderToolDescription;
		/// <summary>
		/// After analysis, 0 means the setting was reported enabled and 1 disabled; SmartScreen
		/// takes the tool's status value directly.
		/// </summary>
		private int locationServicesIdx;
		private int smartScreenIdx;
		private int feedbackIdx;
		private int telemetryIdx;

		[ImportingConstructor]
		public PrivacyShieldViewModel(WizardParentViewModel wizardParentViewModel, IEventAggregator eventAggregator)
		{

			// Defaults are assigned before the try, so the fields hold known values even if
			// subscribing below throws.
			fixAttempt = true;
			issue_telemetry_enabled = null;
			issue_feedback_enabled = null;
			issue_smartscreen_status = string.Empty;
			issue_location_enabled = null;
			loadOutcomes = true;
			_eventAggregator = null;

			try
			{
				_eventAggregator = eventAggregator;
				_eventAggregator.GetEvent<PrivacyShieldSelectedEvent>().Subscribe(OnViewLoadedEvent);
				ExitButtonCommand = new DelegateCommand(ExitButtonClicked);
			}
			catch (Exception ex)
			{
				Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
			}
		}

		public ICommand ExitButtonCommand
		{
			get { return _exitButtonCommand; }
			set { _exitButtonCommand = value; }
		}

		private void ExitButtonClicked()
		{
			if (loadOutcomes)
			{
				// Reanalysis is requested only when the page was opened with tool id 1.
				_eventAggregator.GetEvent<ReanalyzeSelectedToolEvent>().Publish(290);
			}
			AppContext.DisplayPreviousView();
		}

		private void OnViewLoadedEvent(object toolId)
		{
			if ((int)toolId == 1)
			{
				loadOutcomes = true;
			}
			else
			{
				loadOutcomes = false;
			}
			//Get Analysis   
			ToolModel = new PrivacyShieldTool(Constants.TOOL_NAME_PRIVACYSHIELD);
			// Forces an analysis pass even if an earlier visit left fixAttempt false.
			fixAttempt = true;
			StartToolActionThread();
		}

		/// <summary>
		/// async void, so callers fire and forget; nothing awaits it, so exceptions from the worker
		/// are logged here.
		/// </summary>
		private async void StartToolActionThread()
		{
			try
			{
				await Task.Run(() => PerformToolAction());
			}
			catch (Exception ex)
			{
				Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
			}
		}

		public void PerformToolAction()
		{
			PrivacyShieldToolResult results = null;
			try
			{
				if (fixAttempt)
				{
					//analyze
					results = (PrivacyShieldToolResult)ToolModel.Analyze(false);
				}
				else
				{
					//Perform Action
					bool isFirstCommand = true;
					// Each non-null pending value is sent in its own call, in a fixed order, and
					// only the first call gets isFirstCommand true. Because the setters clear the
					// other values, usually only one call runs, and results holds the last return.
					if (issue_telemetry_enabled != null)
					{
						results = ToolModel.PerformPrivacyShieldAction(ActionEnum.Fix, null, null, issue_telemetry_enabled, null, isFirstCommand);
						isFirstCommand = false;
					}
					if (issue_location_enabled != null)
					{
						results = ToolModel.PerformPrivacyShieldAction(ActionEnum.Fix, null, null, null, issue_location_enabled, isFirstCommand);
						isFirstCommand = false;
					}
					if (issue_feedback_enabled != null)
					{
						results = ToolModel.PerformPrivacyShieldAction(ActionEnum.Fix, issue_feedback_enabled, null, null, null, isFirstCommand);
						isFirstCommand = false;
					}
					if (issue_smartscreen_status != string.Empty)
					{
						results = ToolModel.PerformPrivacyShieldAction(ActionEnum.Fix, null, issue_smartscreen_status, null, null, isFirstCommand);
						isFirstCommand = false;
					}
					// SmartScreen is not part of this check.
					if (telemetryIdx == 1 && locationServicesIdx == 1 && feedbackIdx == 1)
					{
						_eventAggregator.GetEvent<HomePageToolRepairedEvent>().Publish((int)results.ToolID);
					}
				}

				// The setters below still see fixAttempt true, so they record values without
				// starting a pass. Clearing fixAttempt last turns later changes into apply passes.
				if (results != null && fixAttempt)
				{
					TxtHeaderToolName = ToolModel.DisplayName;
					TxtHeaderToolDescription = ToolModel.Description;
					// Enabled gives 0 and disabled gives 1; for example, location_enabled=false
					// yields index 1.
					LocationServicesIdx = Convert.ToInt16(!results.location_enabled);
					FeedbackIdx = Convert.ToInt16(!results.feedback_enabled);
					TelemetryIdx = Convert.ToInt16(!results.telemetry_enabled);
					SmartScreenIdx = results.smartscreen_status;
					fixAttempt = false;
				}
			}
			catch (Exception ex)
			{
				Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
			}
		}

		public string TxtHeaderToolName
		{
			get
			{
				return txtHeaderToolName;
			}
			set
			{
				if (txtHeaderToolName != value)
				{
					txtHeaderToolName = value;
					RaisePropertyChanged(() => TxtHeaderToolName);
				}
			}
		}

		public string TxtHeaderToolDescription
		{
			get
			{
				return txtHeaderToolDescription;
			}
			set
			{
				if (txtHeaderToolDescription != value)
				{
					txtHeaderToolDescription = value;
					RaisePropertyChanged(() => TxtHeaderToolDescription);
				}
			}
		}

		public int LocationServicesIdx
		{
			get
			{
				return locationServicesIdx;
			}
			set
			{
				// Any nonzero index becomes true, so 1 gives true and 0 gives false. The pending
				// value is recorded even when the index is unchanged, but only a change after
				// analysis starts a pass.
				this.issue_location_enabled = (bool)Convert.ToBoolean((int)value);
				this.issue_smartscreen_status = string.Empty;
				this.issue_telemetry_enabled = null;
				this.issue_feedback_enabled = null;
				if (locationServicesIdx != value)
				{
					locationServicesIdx = value;
					if (!this.fixAttempt)
					{
						StartToolActionThread();
					}
					RaisePropertyChanged(() => LocationServicesIdx);
				}
			}
		}

		public int SmartScreenIdx
		{
			get
			{
				return smartScreenIdx;
			}
			set
			{
				// Values outside 0-2 leave the previous pending status in place, but the other
				// pending values are still cleared.
				switch (value)
				{
					case 0:
						this.issue_smartscreen_status = Constants.SMART_SCREEN_OFF;
						break;
					case 1:
						this.issue_smartscreen_status = Constants.SMART_SCREEN_ON_WARN;
						break;
					case 2:
						this.issue_smartscreen_status = Constants.SMART_SCREEN_ON_BLOCK;
						break;
				}
				this.issue_telemetry_enabled = null;
				this.issue_feedback_enabled = null;
				this.issue_location_enabled = null;
				if (smartScreenIdx != value)
				{
					smartScreenIdx = value;
					if (!this.fixAttempt)
					{
						StartToolActionThread();
					}
					RaisePropertyChanged(() => SmartScreenIdx);
				}
			}
		}

		public int FeedbackIdx
		{
			get
			{
				return feedbackIdx;
			}
			set
			{
				// Only the feedback change stays pending, so the apply pass sends just this one.
				this.issue_feedback_enabled = (bool)Convert.ToBoolean((int)value);
				this.issue_telemetry_enabled = null;
				this.issue_smartscreen_status = string.Empty;
				this.issue_location_enabled = null;
				if (feedbackIdx != value)
				{
					feedbackIdx = value;
					if (!this.fixAttempt)
					{
						StartToolActionThread();
					}
					RaisePropertyChanged(() => FeedbackIdx);
				}
			}
		}

		public int TelemetryIdx
		{
			get
			{
				return telemetryIdx;
			}
			set
			{
				// A change after analysis reruns PerformToolAction with only telemetry pending.
				this.issue_telemetry_enabled = (bool)Convert.ToBoolean((int)value);
				this.issue_feedback_enabled = null;
				this.issue_smartscreen_status = string.Empty;
				this.issue_location_enabled = null;
				if (telemetryIdx != value)
				{
					telemetryIdx = value;
					if (!this.fixAttempt)
					{
						StartToolActionThread();
					}
					RaisePropertyChanged(() => TelemetryIdx);
				}
			}
		}
	}
}
