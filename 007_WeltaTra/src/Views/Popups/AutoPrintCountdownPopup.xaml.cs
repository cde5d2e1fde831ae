/*
 * Counts down three seconds and then closes itself with a Print result, unless Cancel is pressed
 * first, which stops the timer and closes with Cancel.
 */
using CommunityToolkit.Maui.Views;
using WeltaTra.Core;
using System;

namespace WeltaTra.Views.Popups;

public partial class AutoPrintCountdownPopup : Popup<object>
{
    private IDispatcherTimer? _timer;
    /// <summary>
    /// Starts at 3 to match the divisor in UpdateCountdownUI, so progress runs 1.0, 0.67, 0.33,
    /// then 0.
    /// </summary>
    private int _countdown = 3;

    public AutoPrintCountdownPopup()
    {
        InitializeComponent();
        StartCountdown();
    }

    private void StartCountdown()
    {
        UpdateCountdownUI();

        _timer = Dispatcher.CreateTimer();
        _timer.Interval = TimeSpan.FromSeconds(1);
        _timer.Tick += OnTimerTick;
        _timer.Start();
    }

    private void UpdateCountdownUI()
    {
        lblCountdown.Text = string.Format(LanguageResourceManager.LBL_AUTO_PRINTING_IN, _countdown);
        progressBar.Progress = _countdown / 3.0;
    }

    private void OnCancelClicked(object? sender, EventArgs e)
    {
        // Stopping the timer first means no later tick can also close the popup with Print.
        _timer?.Stop();
        CloseAsync(AutoPrintCountdownAction.Cancel);
    }

    private void OnTimerTick(object? sender, EventArgs e)
    {
        _countdown--;
        UpdateCountdownUI();

        if (_countdown <= 0)
        {
            _timer?.Stop();
            CloseAsync(AutoPrintCountdownAction.Print);
        }
    }
}
