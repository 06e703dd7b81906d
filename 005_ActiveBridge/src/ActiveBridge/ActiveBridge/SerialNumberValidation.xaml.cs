/*
 * Drives a product-activation screen: the user enters an activation key, an e-mail address, or
 * both, and the input is checked locally and then sent to the shared ABManager instance for
 * activation. The visible step is chosen by switching the Visibility of several grids: an entry
 * form, a searching display, an error panel, or the success panels. Activation runs on a worker
 * thread, and its result is passed back to the UI thread through the dispatcher. Failure codes are
 * mapped to display codes by ConvertToUIErrorCode, then looked up in ErrorDescriptionList to fill
 * the error panel's text.
 */
using talnenia.Controller;
using talnenia.Resources.Resources;
using talnenia.Common;
using MELBETIX.ABController;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Threading;
using EntitlementErrorCode = talnenia.EntitlementDefinitions.Entitlements.EntitlementErrorCode;

namespace MELBETIX.ActiveBridge
{
    public partial class SerialNumberValidation : UserControl
    {
        /// <summary>
        /// Process-wide activation manager. MainStart initializes it with the executable name
        /// before any button can start an activation.
        /// </summary>
        private ABManager abManager = ABManager.Instance;     
        /// <summary>
        /// Text shown in the error panel, keyed by the display code that ConvertToUIErrorCode
        /// returns. Keys 5 and 8 are absent, so those codes, like any other key not listed, fall
        /// through to the "Unknown error" text in ActivationFailed. Strings are formatted with the
        /// display name once, when the control is created.
        /// </summary>
        private Dictionary<int, ErrorCodeDescription> ErrorDescriptionList = new Dictionary<int, ErrorCodeDescription>
            {
                {0, new ErrorCodeDescription()
                    {
                        Title = talnenia.Resources.Resources.Resources.Unknown_with_colon, 
                        Subtitle = "", 
                        Description = string.Format(talnenia.Resources.Resources.Resources.UnknownActivationError, AppProperties.Instance.ApplicationDisplayName)
                    }
                },

                {1, new ErrorCodeDescription()
                    {
                        Title = talnenia.Resources.Resources.Resources.Error_one_with_colon, 
                        Subtitle = talnenia.Resources.Resources.Resources.An_internet_connection_required, 
                        Description = talnenia.Resources.Resources.Resources.Please_connect_to_internet_and_try_again
                    }
                },

                {2, new ErrorCodeDescription()
                    {
                        Title = talnenia.Resources.Resources.Resources.Error_two_with_colon, 
                        Subtitle = talnenia.Resources.Resources.Resources.Activation_Key_not_found_Please_try_again, 
                        Description = talnenia.Resources.Resources.Resources.Error_two_customer_care_suggestion
                    }
                },

                {3, new ErrorCodeDescription()
                    {
                        Title = talnenia.Resources.Resources.Resources.Error_three_with_colon, 
                        Subtitle = talnenia.Resources.Resources.Resources.This_Activation_Key_has_expired + " " + string.Format(talnenia.Resources.Resources.Resources.re_activate_your_service_msg, AppProperties.Instance.ApplicationDisplayName), 
                        Description = talnenia.Resources.Resources.Resources.Error_three_customer_care_suggestion
                    }
                },

                {4, new ErrorCodeDescription()
                    {
                        Title = talnenia.Resources.Resources.Resources.Error_four_with_colon, 
                        Subtitle = talnenia.Resources.Resources.Resources.activation_service_temporarily_down_wait_try_again, 
                        Description = talnenia.Resources.Resources.Resources.Error_four_customer_care_suggestion
                    }
                },


                {6, new ErrorCodeDescription()
                    {
                        Title = talnenia.Resources.Resources.Resources.Error_six_with_colon, 
                        Subtitle = talnenia.Resources.Resources.Resources.Error_six_msg, 
                        Description = talnenia.Resources.Resources.Resources.Error_six_customer_care_suggestion
                    }
                },

                {7, new ErrorCodeDescription()
                    {
                        Title = talnenia.Resources.Resources.Resources.Error_seven_with_colon, 
                        Subtitle = talnenia.Resources.Resources.Resources.Error_seven_msg, 
                        Description = talnenia.Resources.Resources.Resources.Error_seven_customer_care_suggestion
                    }
                },              

                {9, new ErrorCodeDescription()
                    {
                        Title = talnenia.Resources.Resources.Resources.Error_nine_with_colon, 
                        Subtitle = string.Format(talnenia.Resources.Resources.Resources.E_mail_not_found_error, AppProperties.Instance.ApplicationDisplayName), 
                        Description = talnenia.Resources.Resources.Resources.Error_nine_customer_care_suggestion
                    }
                },


                {CommonConstants.EmailValidationFailed, new ErrorCodeDescription()
                    {
                        Title = talnenia.Resources.Resources.Resources.Invalid_email_msg, 
                        Subtitle = talnenia.Resources.Resources.Resources.Please_enter_a_valid_e_mail_address_and_try_again, 
                        Description = ""
                    }
                },

                {CommonConstants.EmailMismatchErrorCode, new ErrorCodeDescription()
                    {
                        Title = talnenia.Resources.Resources.Resources.email_mismatched_msg, 
                        Subtitle = "", 
                        Description = ""
                    }
                }
            };

        /// <summary>
        /// InitializeComponent must run first because MainStart reads and writes the named controls
        /// it creates.
        /// </summary>
        public SerialNumberValidation()
        {
            InitializeComponent();
            MainStart();
        }

        /// <summary>
        /// Sets the start state: the manager is initialized, the result panels are hidden, an entry
        /// form is chosen, and the display name is put into the messages. Each input box is then
        /// filled with the placeholder text that the GotFocus and LostFocus handlers compare
        /// against.
        /// </summary>
        private void MainStart()
        {
            abManager.Initialize(AppProperties.Instance.ExecutableName);

            // Only the error and success panels are hidden here; ShowInitialDialog handles the
            // entry grids.
            ErrorGrid.Visibility = Visibility.Collapsed;
            SuccessGrid.Visibility = Visibility.Collapsed;
            SuccessHeader.Visibility = Visibility.Collapsed;

            ShowInitialDialog();
            string appName = AppProperties.Instance.ApplicationDisplayName;
            snMsg.Text = string.Format(talnenia.Resources.Resources.Resources.SerialNumberValidation_To_enjoy_the_full_benefits, appName);
            SNActivated.Text = string.Format(talnenia.Resources.Resources.Resources.SerialNumberValidation_SM_has_been_activated, appName);
            ShowEmailMsg.Text = string.Format(talnenia.Resources.Resources.Resources.To_Activate_SM_please_enter_your, appName);

            //text box defaults
            SerialNumberRetailText.Text = talnenia.Resources.Resources.Resources.Enter_Activation_Key;
            EmailAddressRetail1.Text = talnenia.Resources.Resources.Resources.Enter_e_mail_address;
            EmailAddressRetail2.Text = talnenia.Resources.Resources.Resources.Re_enter_e_mail_address;

            EmailAddress1.Text = talnenia.Resources.Resources.Resources.Enter_e_mail_address;
            EmailAddress2.Text = talnenia.Resources.Resources.Resources.Re_enter_e_mail_address;
        }           

        /// <summary>
        /// Shutdown asks WPF to end the application, and Environment.Exit then ends the process at
        /// once. That also stops an activation thread that is still running, which is a foreground
        /// thread by default.
        /// </summary>
        private void CloseDialogButton_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown(0);
            System.Environment.Exit(0);
        }

        /// <summary>
        /// Trims the key and strips its hyphens, so " ABCD-1234 " becomes "ABCD1234", then
        /// activates with no e-mail. An empty key does nothing. The button is enabled again as soon
        /// as Activate returns, which is before the worker thread has finished, because Activate
        /// only starts the thread.
        /// </summary>
        private void ActivateNowBtn_Click(object sender, RoutedEventArgs e)
        {
            ActivateNowBtn.IsEnabled = false;
            string serialNumber = SerialNumberText.Text.Trim();
         
            if (!string.IsNullOrEmpty(serialNumber))
            {
                serialNumber = serialNumber.Replace("-", "");
                Activate(serialNumber, "");
            }
            ActivateNowBtn.IsEnabled = true;
        }

        /// <summary>
        /// Returns true only when CommonUtil.IsEmailAddressValid returns 0. When isActivation is
        /// true, a positive code is also shown at once through ActivationFailed, so callers only
        /// need to stop on false.
        /// </summary>
        private bool ValidateEmail(string emailAddress1, string emailAddress2, bool isActivation = true)
        {
            int code = CommonUtil.IsEmailAddressValid(emailAddress1, emailAddress2);

            //failed test
            if (code > 0 && isActivation)
            {
                ActivationFailed(code);
            }         
             
            return (code == 0);
        }

        /// <summary>
        /// The e-mail path checks the two trimmed fields as typed and lowercases only the address
        /// it sends. An empty serial number later tells ActivateThread to show the e-mail form
        /// again on failure.
        /// </summary>
        private void EmailActivateNowBtn_Click(object sender, RoutedEventArgs e)
        {
            EmailActivateNowBtn.IsEnabled = false;
            // When validation fails, Activate is not called, so the entry form stays visible next
            // to the error panel.
            if (ValidateEmail(EmailAddress1.Text.Trim(), EmailAddress2.Text.Trim(), true))
            {
                string emailAddress = EmailAddress1.Text.Trim().ToLower();
                Activate("", emailAddress);
            }
            EmailActivateNowBtn.IsEnabled = true;
        }

        /// <summary>
        /// The retail path needs both a key and a matching e-mail address. A missing key is
        /// reported as display code 2 without contacting the manager.
        /// </summary>
        private void RetailActivateNowBtn_Click(object sender, RoutedEventArgs e)
        {
            string serialNumber = SerialNumberRetailText.Text.Trim();

            // A box still showing its placeholder is not empty, so the placeholder text itself
            // goes on to activation.
            if (string.IsNullOrEmpty(serialNumber))
            {
                ActivationFailed(2);
                return;
            }

            serialNumber = serialNumber.Replace("-", "");
            // Both addresses are lowercased before validation here, so the two fields are compared
            // without regard to case when they reach the validator.
            string emailAddress = EmailAddressRetail1.Text.Trim().ToLower();
            string emailAddress2 = EmailAddressRetail2.Text.Trim().ToLower();

            //failed validation return
            bool isValidError = false;
            if (!ValidateEmail(emailAddress, emailAddress2, true))
            {
                isValidError = true;
            }

            // Stops here on a validation failure; ValidateEmail has already shown the error.
            if (isValidError)
            {
                return;
            }

            // The button is disabled only around the call that starts the thread, not for the
            // whole activation; the hidden entry grids keep the user from submitting again
            // meanwhile.
            RetailActivateNowBtn.IsEnabled = false;
            Activate(serialNumber, emailAddress);
            RetailActivateNowBtn.IsEnabled = true;
        }

        /// <summary>
        /// Hides every entry form and the error panel and shows the searching display before the
        /// background work starts. ActivationSuccess or ActivationFailed later replaces this state.
        /// </summary>
        private void Activate(string serialNumber, string emailAddress)
        {
            EmailAddressEntryGrid.Visibility = Visibility.Collapsed;
            SerialNumberEntryGrid.Visibility = Visibility.Collapsed;
            ErrorGrid.Visibility = Visibility.Collapsed;
            RetailEntryGrid.Visibility = Visibility.Collapsed;
            SearchingDisplayGrid.Visibility = Visibility.Visible;


            StartActivationThread(serialNumber, emailAddress);
        }

        /// <summary>
        /// Runs the network-bound activation off the UI thread so the window keeps responding. Only
        /// errors thrown while creating or starting the thread are caught and logged here;
        /// ActivateThread runs outside this try block.
        /// </summary>
        private void StartActivationThread(string serialNumber, string emailAddress)
        {
            try
            {
                Thread SNvalidationThread = new Thread(() =>
                {
                    ActivateThread(serialNumber, emailAddress);
                });
                SNvalidationThread.Start();                
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Error, LogPriority.High, true);
            }
        }

        /// <summary>
        /// Runs on the worker thread and must not touch controls directly. Every UI change is
        /// queued to the application dispatcher with BeginInvoke, which returns at once and lets
        /// the thread end.
        /// </summary>
        private void ActivateThread(string serialNumber, string emailAddress)
        {            
            //1. attempt activation
            if (abManager.ActivateKey(serialNumber, emailAddress))
            {                               
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    ActivationSuccess();
                }));
            }
            else
            {
                // The error code is read from the manager right after the failed call, before any
                // other activation can run on this instance.
                int errorCode = abManager.GetActivationErrorCode();
                Controller.Log(CommonUtil.GetCurrentMethodName() + " errorCode: " + errorCode, LogCategory.Verbose, LogPriority.High);           
                
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    ActivationFailed(errorCode);

                    // The form to reopen is chosen by whether a serial number was sent.
                    // E-mail-only activation passes "" and gets the e-mail form back. Both key
                    // paths pass a key and get the retail form back, including the plain key
                    // button.
                    bool isSnForm = !string.IsNullOrEmpty(serialNumber);

                    if (!isSnForm)
                    {
                        EmailAddressEntryGrid.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        RetailEntryGrid.Visibility = Visibility.Visible;
                    }
                }));
            }
        }

        /// <summary>
        /// Shows only the success header and panel and hides every entry, error and searching grid,
        /// so nothing in the UI can start another activation.
        /// </summary>
        private void ActivationSuccess()
        {
            ErrorGrid.Visibility = Visibility.Collapsed;
            SuccessHeader.Visibility = Visibility.Visible;
            SuccessGrid.Visibility = Visibility.Visible;

            EmailAddressEntryGrid.Visibility = Visibility.Collapsed;
            SerialNumberEntryGrid.Visibility = Visibility.Collapsed;
            RetailEntryGrid.Visibility = Visibility.Collapsed;
            SearchingDisplayGrid.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Validation failures and manager failures both come through here, so local codes also
        /// pass through ConvertToUIErrorCode. The searching display is hidden first, because the
        /// dispatcher callback in ActivateThread arrives while it is still visible.
        /// </summary>
        private void ActivationFailed(int errorCode)
        { 
            SearchingDisplayGrid.Visibility = Visibility.Collapsed;

            try
            {

                int convertedErrCode = ConvertToUIErrorCode(errorCode);
                ErrorCodeDescription description;
                // TryGetValue leaves description null when the key is missing, and that leads to
                // the fallback branch.
                ErrorDescriptionList.TryGetValue(convertedErrCode, out description);

                if (description != null)
                {
                    ErrorTitleNumber.Text = description.Title;
                    ErrorSubtitle.Text = description.Subtitle;
                    ErrorDescription.Text = description.Description;
                }
                else
                {
                    // The fallback shows the original code, not the converted one, and leaves the
                    // subtitle and description as they were.
                    ErrorTitleNumber.Text = "Unknown error: "+ errorCode;
                }
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Error, LogPriority.High, true);
            }
            //show message anyway...
            ErrorGrid.Visibility = Visibility.Visible;
        }

        /*
         * 
         * Converting codes from c# entitlement codes to the codes expected by the front end
         */
        private int ConvertToUIErrorCode(int errCode)
        {
           // Any code that matches none of the branches below passes through unchanged. Casting an
           // int to an enum does not check that the value is defined, so an unknown code still
           // reaches the return.
           int newErrCode = errCode; 
           // For example, KeyAlreadyUsed, InvalidProductKey, InvalidActivationKey,
           // IncompleteArguments and SubscriptionNotValidForCurrentStore all become 2, so they
           // share one error text.
           EntitlementErrorCode code = (EntitlementErrorCode)errCode;

            if (code == EntitlementErrorCode.KeyAlreadyUsed)
            {
                newErrCode = 2;
            }
            else if (code == EntitlementErrorCode.SubscriptionExpired)
            {
                newErrCode = 3;
            }
            else if (code == EntitlementErrorCode.NoSubscriptionToRenew)
            {
                newErrCode = 3;
            }
            else if (code == EntitlementErrorCode.EndProductKeyReached)
            {
                // EndProductKeyReached keeps its own numeric value, so it is shown only if
                // ErrorDescriptionList has a key equal to that value.
                newErrCode = (int)code;
            }
            else if (code == EntitlementErrorCode.SubscriptionAlreadyActivated)
            {
                newErrCode = 6;
            }
            else if (code == EntitlementErrorCode.SubscriptionNotValidForCurrentStore)
            {
                newErrCode = 2;
            }
            else if (code == EntitlementErrorCode.InvalidProductKey)
            {
                newErrCode = 2;
            }
            else if (code == EntitlementErrorCode.InternalServerError)
            {
                newErrCode = 7;
            }
            else if (code == EntitlementErrorCode.IncompleteArguments)
            {
                newErrCode = 2;
            }
            else if (code == EntitlementErrorCode.ServiceDown || code == EntitlementErrorCode.EmptyResponse || code == EntitlementErrorCode.ActivationServiceDown)
            {
                // Three different service failures share display code 4.
                newErrCode = 4;
            }
            else if (code == EntitlementErrorCode.InvalidActivationKey)
            {
                newErrCode = 2;
            }
            else if (code == EntitlementErrorCode.EmailAddressMismatch)
            {
                newErrCode = CommonConstants.EmailMismatchErrorCode;
            }
            else if (code == EntitlementErrorCode.InternetOff)
            {
                newErrCode = 1;
            }
            else if (code == EntitlementErrorCode.NoKeyForEmail)
            {
                newErrCode = 9;
            }

            return newErrCode;
        }

        /// <summary>
        /// Chooses the first form. Free mode always starts on the e-mail form and returns early;
        /// otherwise the retail form is shown, whichever way the IsRetailProduct check goes.
        /// </summary>
        private void ShowInitialDialog()
        {
            ErrorGrid.Visibility = Visibility.Collapsed;
            EmailAddressEntryGrid.Visibility = Visibility.Collapsed;
            SerialNumberEntryGrid.Visibility = Visibility.Collapsed;
            RetailEntryGrid.Visibility = Visibility.Collapsed;

            if (ABridgeMode.IsFree)
            {
                EmailAddressEntryGrid.Visibility = Visibility.Visible;
                return;
            }          

            if (EntitlementController.IsRetailProduct)
            {
                RetailEntryGrid.Visibility = Visibility.Visible;
            }
            else 
            {
                RetailEntryGrid.Visibility = Visibility.Visible;
            }            
        }

        /// <summary>
        /// Switches to the retail form and clears any error shown while the user was on the e-mail
        /// form.
        /// </summary>
        private void GoToActivationBtn_Click(object sender, RoutedEventArgs e)
        {
            EmailAddressEntryGrid.Visibility = Visibility.Collapsed;
            SerialNumberEntryGrid.Visibility = Visibility.Collapsed;
            RetailEntryGrid.Visibility = Visibility.Visible;
            ErrorGrid.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Same switch as GoToActivationBtn_Click, in the other direction.
        /// </summary>
        private void GoToEmailBtn_Click(object sender, RoutedEventArgs e)
        {
            EmailAddressEntryGrid.Visibility = Visibility.Visible;
            SerialNumberEntryGrid.Visibility = Visibility.Collapsed;
            RetailEntryGrid.Visibility = Visibility.Collapsed;
            ErrorGrid.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// When the focused box is left empty, the placeholder is put back so the box is not shown
        /// blank. GotFocus removes it again, and the two handlers stay paired only while both use
        /// the same resource string.
        /// </summary>
        private void Email1Text_LostFocus(object sender, RoutedEventArgs e)
        {
            // A box that holds only spaces is not empty, so the placeholder is not restored and
            // the trimmed text later reaches validation as an empty string.
            if (string.IsNullOrEmpty(EmailAddress1.Text))
            {
                EmailAddress1.Text = talnenia.Resources.Resources.Resources.Enter_e_mail_address;
            }
        }

        /// <summary>
        /// Same placeholder restore for the second e-mail box.
        /// </summary>
        private void Email2Text_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(EmailAddress2.Text))
            {
                EmailAddress2.Text = talnenia.Resources.Resources.Resources.Re_enter_e_mail_address;
            }
        }

        /// <summary>
        /// Same placeholder restore for the first retail e-mail box.
        /// </summary>
        private void EmailRetail1Text_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(EmailAddressRetail1.Text))
            {
                EmailAddressRetail1.Text = talnenia.Resources.Resources.Resources.Enter_e_mail_address;
            }
        }

        /// <summary>
        /// Same placeholder restore for the second retail e-mail box.
        /// </summary>
        private void EmailRetail2Text_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(EmailAddressRetail2.Text))
            {
                EmailAddressRetail2.Text = talnenia.Resources.Resources.Resources.Re_enter_e_mail_address;
            }
        }

        /// <summary>
        /// This handler reads and resets SerialNumberRetailText, the key box whose placeholder
        /// MainStart sets.
        /// </summary>
        private void SerialNumberText_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(SerialNumberRetailText.Text))
            {
                SerialNumberRetailText.Text = talnenia.Resources.Resources.Resources.Enter_Activation_Key;
            }
        }

        /// <summary>
        /// Clears the box only when it holds exactly the placeholder, so text the user typed is
        /// kept when the box regains focus.
        /// </summary>
        private void Email1Text_GotFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(EmailAddress1.Text) && EmailAddress1.Text.Equals(talnenia.Resources.Resources.Resources.Enter_e_mail_address))
            {
                EmailAddress1.Text = "";
            }
        }

        /// <summary>
        /// Same placeholder clearing for the second e-mail box.
        /// </summary>
        private void Email2Text_GotFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(EmailAddress2.Text) && EmailAddress2.Text.Equals(talnenia.Resources.Resources.Resources.Re_enter_e_mail_address))
            {
                EmailAddress2.Text = "";
            }
        }

        /// <summary>
        /// Same placeholder clearing for the first retail e-mail box.
        /// </summary>
        private void EmailRetail1Text_GotFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(EmailAddressRetail1.Text) && EmailAddressRetail1.Text.Equals(talnenia.Resources.Resources.Resources.Enter_e_mail_address))
            {
                EmailAddressRetail1.Text = "";
            }
        }

        /// <summary>
        /// Same placeholder clearing for the second retail e-mail box.
        /// </summary>
        private void EmailRetail2Text_GotFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(EmailAddressRetail2.Text) && EmailAddressRetail2.Text.Equals(talnenia.Resources.Resources.Resources.Re_enter_e_mail_address))
            {
                EmailAddressRetail2.Text = "";
            }
        }

        /// <summary>
        /// Clears the retail key placeholder; as with LostFocus, SerialNumberRetailText is the box
        /// used.
        /// </summary>
        private void SerialNumberText_GotFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(SerialNumberRetailText.Text) && SerialNumberRetailText.Text.Equals(talnenia.Resources.Resources.Resources.Enter_Activation_Key))
            {
                SerialNumberRetailText.Text = "";
            }
        }

        /// <summary>
        /// Opens the help address supplied by EntitlementController in the default browser; the
        /// screen state is not changed.
        /// </summary>
        private void ActivationNeedHelpBtn_Click(object sender, RoutedEventArgs e)
        {
            CommonUtil.StartBrowserProcess(EntitlementController.NeedHelpEnteringActivationKey(), WebBrowsers.Default);
        }

        /// <summary>
        /// Opens the privacy policy address from EntitlementController in the default browser.
        /// </summary>
        private void PrivacyPolicyBtn_Click(object sender, RoutedEventArgs e)
        {
            CommonUtil.StartBrowserProcess(EntitlementController.GetPrivacyPolicy(), WebBrowsers.Default);
        }

    }
}
