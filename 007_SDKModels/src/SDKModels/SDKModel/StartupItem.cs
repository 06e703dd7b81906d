/*
 * A view model for one startup entry in a result list. Deserialize copies fields from the dynamic
 * JSON payload in RawData into display properties, inverting the impact score and turning a social
 * rank into two percentage strings. The ON, OFF, DELAY and KeepON radio-button properties turn
 * user clicks into Enabled and RawData.delayed. They share a switched flag, so of two back-to-back
 * button changes only the first one acts. KeepON and OFF also write or delete a row, keyed by
 * DisplayName, in a keep-on table in the user database, and mark the view settings as modified.
 */
using talnenia.Common;
using talnenia.SDK.Interop;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Logging;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using Controller = talnenia.Controller;

namespace talnenia.SDKModels
{
	public class StartupItemBase : BaseProblemItem
	{
		private bool showImpactProgress = true;
		private bool blockedUnmanageableItemVisibility;
		public string ProductName { get; private set; }
		public string Publisher { get; private set; }
		public string Type { get; set; }
		public string FileName { get; set; }
		public string CommandLine { get; private set; }
		public bool? IsValid { get; private set; }        
		public int? ImpactScore { get; set; }
        public int SocialRank { get; set; }
        public string ImpactDescription { get; set; }
        public string NotApplicableOrNoData { get; set; }

        private bool descriptionVisibility = true;
        public bool DescriptionVisibility
        {
            get { return descriptionVisibility; }
            set { SetProperty(ref descriptionVisibility, value); }
        }

		public bool ShowImpactProgress
		{
			get { return showImpactProgress; }
			set { SetProperty(ref showImpactProgress, value); }
		}

		public bool BlockedUnmanageableItemVisibility
		{
			get { return blockedUnmanageableItemVisibility; }
			set { SetProperty(ref blockedUnmanageableItemVisibility, value); }
		}
		private bool? enabled;
		public bool? Enabled
		{
			get { return enabled; }
			set
			{
				// Acts only on a real change, for example null to true. Once OnItemSelection is
				// attached, the change also marks the item selected.
				if (enabled != value)
				{
					SetProperty(ref enabled, value);
					if (OnItemSelection != null)
						IsSelected = true;
				}
			}
		}

		private bool communityChoiceUnknownVisibility = true;
		public bool CommunityChoiceUnknownVisibility
		{
			get { return communityChoiceUnknownVisibility; }
			set { SetProperty(ref communityChoiceUnknownVisibility, value); }
		}
		
		private bool communityChoiceGridVisibility = false;


		public bool CommunityChoiceGridVisibility
		{
			get { return communityChoiceGridVisibility; }
			set { SetProperty(ref communityChoiceGridVisibility, value); }
		}

		private string communityChoice = "50%";
		public string CommunityChoice
		{
			get { return communityChoice; }
			set { SetProperty(ref communityChoice, value); }
		}

		private string communityChoice2 = "50%";
		public string CommunityChoice2
		{
			get { return communityChoice2; }
			set { SetProperty(ref communityChoice2, value); }
		}

		private TUDCategory category;
		public TUDCategory Category
		{
			get { return category; }
			set { SetProperty(ref category, value); }
		}

        private string status;
		public string Status
		{
			get
			{
				return status;
			}
			set
			{
				SetProperty(ref status, value);
			}
		}


		
		/// <summary>
		/// Marks the view as modified before storing Name, with an optional Value, in the keep-on
		/// table.
		/// </summary>
		private  void SaveAsKeepOn(string Name ,string Value ="")
		{
            
			ViewSettings.ItemsModified = true;
			
			Controller.SQLite.UserDBController.Instance.InsertValue(Controller.ControllerTables.StartupOptimizerKeepOnTable, Name, Value, true);
		}
		/// <summary>
		/// The reverse of SaveAsKeepOn: it flags the view as modified and removes the row keyed by
		/// Name.
		/// </summary>
		private  void DeleteAsKeepOn(string Name)
		{
			ViewSettings.ItemsModified = true;
			Controller.SQLite.UserDBController.Instance.DeleteValue(Controller.ControllerTables.StartupOptimizerKeepOnTable, Name);
		}

		/// <summary>
		/// Flips on every change that reaches a radio-button setter. A radio group sets one button
		/// true and another false, so the first setter does the work and the second only resets the
		/// flag.
		/// </summary>
		private bool switched;
		
		private bool dELAYRadioButton;
		public bool DELAYRadioButton
		{
			get
			{
				return dELAYRadioButton;
			}
			set
			{
				if (dELAYRadioButton != value)
				{
					SetProperty(ref dELAYRadioButton, value);
					if (OnItemSelection != null)
					{
						if (!switched)
						{
							switched = true;
							// A delayed item is shown by Enabled being null rather than true or
							// false.
							RawData.delayed = true;
							Enabled = null;
						}
						else
							switched = false;
					}
				}
			}
		}

		private bool dELAYRadioButtonVisibility;
		public bool DELAYRadioButtonVisibility
		{
			get
			{
				return dELAYRadioButtonVisibility;
			}
			set
			{
				SetProperty(ref dELAYRadioButtonVisibility, value);

			}
		}

		private bool oNRadioButtonVisibility = true;
		public bool ONRadioButtonVisibility
		{
			get
			{
				return oNRadioButtonVisibility;
			}
			set
			{
				SetProperty(ref oNRadioButtonVisibility, value);

			}
		}

		private bool oFFRadioButtonVisibility = true;
		public bool OFFRadioButtonVisibility
		{
			get
			{
				return oFFRadioButtonVisibility;
			}
			set
			{
				SetProperty(ref oFFRadioButtonVisibility, value);

			}
		}

		private bool oNRadioButton;
		public bool ONRadioButton
		{
			get
			{
				return oNRadioButton;
			}
			set
			{
				if (oNRadioButton != value)
				{
					SetProperty(ref oNRadioButton, value);
					if (OnItemSelection != null)
					{
						if (!switched)
						{
							switched = true;
							// Choosing ON clears any earlier delay in the payload before enabling.
							RawData.delayed = false;
							Enabled = true;
						}
						else
							switched = false;

					}
				}
			}
		}

		private bool oFFRadioButton;
		public bool OFFRadioButton
		{
			get
			{
				return oFFRadioButton;
			}
			set
			{
				if (oFFRadioButton != value)
				{
					SetProperty(ref oFFRadioButton, value);
					if (OnItemSelection != null)
					{
						if (!switched)
						{
							switched = true;
							Enabled = false;
						}
						else
							switched = false;
						
					}

				}
				// This check sits outside the change test, so each true assignment deletes the
				// keep-on row, even when the button was already true.
				if (OnItemSelection !=null && value)
				DeleteAsKeepOn(DisplayName);
			}
		}
		/// <summary>
		/// Taken from ViewSettings once, when the instance is created.
		/// </summary>
		private bool keepONRadioButtonVisibility = ViewSettings.ShowKeepOnButton;
		public bool KeepONRadioButtonVisibility
		{
			get
			{
				return keepONRadioButtonVisibility;
			}
			set
			{
				SetProperty(ref keepONRadioButtonVisibility, value);
			}
		}

		private bool keepONRadioButton;
		public bool KeepONRadioButton
		{
			get
			{
				return keepONRadioButton;
			}
			set
			{
				if (keepONRadioButton != value)
				{
					SetProperty(ref keepONRadioButton, value);
					if (OnItemSelection != null)
					{
						if (!switched)
						{
							switched = true;
							Enabled = true;
						}
						else
							switched = false;
						

					}

				}
				// Like OFF, this saves on every true assignment, not only on a change.
				if (OnItemSelection != null && value)
					SaveAsKeepOn(DisplayName);
			}
		}





		public StartupItemBase(object item, ToolResultModelBase parent)
			: base(item, parent)
		{

		}
         
		public override void Deserialize()
		{
			// Base deserialization runs first. Everything below applies only when RawData is a
			// JObject.
			base.Deserialize();
			try
			{
			
			if (RawData is JObject)
			{
				// Clears selection before Enabled is set below, because once OnItemSelection is
				// attached that setter may select the item again.
				IsSelected = false;
				CommandLine = RawData.command_line;
				ProductName = RawData.product_name;				
				Publisher = RawData.publisher;
				FileName = RawData.file_name;
				ImpactScore = RawData.impact_score;
                // -1 stands for no usable rank. It stays -1 unless social_rank is a JSON scalar.
                SocialRank = -1;
                                
                if (RawData.social_rank is JValue)
                    SocialRank = RawData.social_rank;

                // The score is inverted on a 9 scale: 3 becomes 6. A missing or 0 score becomes 9,
                // and the progress bar is hidden.
                if (ImpactScore == 0 || ImpactScore == null)
				{
					ShowImpactProgress = false;
					ImpactScore = 9;
				}
				else
					ImpactScore = 9 - ImpactScore;

				// Items from this exact publisher string always get the Unknown category, whatever
				// the payload says.
				if (Publisher == "talnenia technologies, LLC")
				{
					
					Category = TUDCategory.Unknown;
				}
				else
					Category = (TUDCategory)RawData.category;
               

                // Ranks of 0 and 100 are treated the same as no rank.
                if (SocialRank == 0 || SocialRank == 100)
                    SocialRank = -1;

                if (SocialRank > -1)
                {
                    // For example, rank 30 gives CommunityChoice "70%" and CommunityChoice2 "30%".
                    CommunityChoice = (100 - SocialRank).ToString() + "%";
                    CommunityChoice2 = SocialRank.ToString() + "%";
                    // Nonremovable items hide both the unknown label and the grid, even when a
                    // rank exists.
                    if (Category != TUDCategory.Nonremovable)
                    {
                        CommunityChoiceUnknownVisibility = false;
                        CommunityChoiceGridVisibility = true;
                    }
                    else
                    {
                        CommunityChoiceUnknownVisibility = false;
                        CommunityChoiceGridVisibility = false;
                    }
                }
				
				// Each flag is copied only when present as a JSON scalar; otherwise Enabled and
				// IsValid keep their earlier values.
				if (RawData.enabled is JValue)
					Enabled = (bool)RawData.enabled;
                if (RawData.file_exists is JValue)
                    IsValid = (bool)RawData.file_exists;
			}
			}
			catch (Exception e)
			{
				// The error is logged and swallowed. Properties assigned before the failure keep
				// their new values.
				Logging.Log(CommonUtil.GetCurrentMethodName(), e);
			}
		}



	}
}
