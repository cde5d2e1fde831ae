/*
 * Backs the help page with a data-privacy switch and commands that open the support,
 * idea-submission and privacy web pages or show a license notice popup. The switch state is read
 * from stored system settings through QualaNor.DatabaseUtility when the view model is constructed.
 * SwitchDataPrivacyCommand writes user changes back to the same setting. Every command catches
 * exceptions and logs them through LogHandler instead of throwing.
 */
using LanreviaLogHandler;
using WeltaTra.Views.Popups;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using System.ComponentModel;
using System.Windows.Input;

namespace WeltaTra.ViewModels
{
    public class HelpPageViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        
        private bool _dataPrivacyEnabled;
        public bool DataPrivacyEnabled
        {
            get => _dataPrivacyEnabled;
            // Raises PropertyChanged on every assignment, even when the value is unchanged, so
            // bindings refresh whenever the setting is reloaded.
            set
            {
                if (_dataPrivacyEnabled != value)
                {
                    _dataPrivacyEnabled = value;
                }
                OnPropertyChanged("DataPrivacyEnabled");
            }
        }

        public HelpPageViewModel()
        {
            UpdateDataPrivacyEnablSettings();
        }

        public void UpdateDataPrivacyEnablSettings()
        {
            try
            {
                bool isEnabled;
                // A missing or unparseable value falls back to true; bool.TryParse ignores case,
                // so a stored "False" yields false while "yes" yields true.
                DataPrivacyEnabled = bool.TryParse(QualaNor.DatabaseUtility.GetSystemSettings("DataPrivacyEnabled"), out isEnabled) ? isEnabled : true;
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }           
        }

        /// <summary>
        /// The expression body builds a new Command on each property read.
        /// </summary>
        public ICommand OpenSupportPageCommand => new Command(() =>
        {
            try
            {
                Microsoft.Maui.ApplicationModel.Launcher.OpenAsync("https://www.scanapp.example/scanx/support");

            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        });

        public ICommand OpenIdeaSubmitPageCommand => new Command(() =>
        {
            try
            {
                Microsoft.Maui.ApplicationModel.Launcher.OpenAsync("https://www.scanapp.example/scanx/ideaSubmit");

            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        });

        public ICommand LearnMoreCommand => new Command(() =>
        {
            try
            {
                Microsoft.Maui.ApplicationModel.Launcher.OpenAsync( "https://www.scanapp.example/scanx/privacy");
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        });

        public ICommand ViewLicensesCommand => new Command(async () =>
        {
            try
            {
                NoticePopup popup = new NoticePopup();
                var popupOptions = new CommunityToolkit.Maui.PopupOptions
                {
                    Shape = null
                };
                // Awaited inside the async lambda so failures from showing the popup reach the
                // catch below.
                await App.MainPage.ShowPopupAsync(popup, popupOptions);
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        });

        public ICommand SwitchDataPrivacyCommand => new Command((parameter) =>
        {
            try
            {
                // Only ToggledEventArgs from a switch are acted on; any other parameter is
                // ignored.
                if (parameter is ToggledEventArgs args)
                {
                    if (DataPrivacyEnabled != args.Value)
                    {
                        DataPrivacyEnabled = args.Value;

                        // Saved as "True" or "False", which UpdateDataPrivacyEnablSettings parses
                        // back; the write is skipped when the toggle matches the current value.
                        QualaNor.DatabaseUtility.SetSystemSettings("DataPrivacyEnabled", DataPrivacyEnabled.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandler.LogError(ex);
            }
        });

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
