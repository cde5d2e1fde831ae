/*
 * Fills the card-scan popup's labels and button with localized text, then binds it to a new
 * AIBusinessScanViewModel, and both click handlers pass false to the shared business-card queue
 * popup action.
 */
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.ViewModels;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Controls.Shapes;
using System.Diagnostics.Metrics;
using Color = Microsoft.Maui.Graphics.Color;
using Path = Microsoft.Maui.Controls.Shapes.Path;

namespace WeltaTra.Views.Popups;

public partial class AIBusinessScanView : ContentView
{
	public AIBusinessScanView()
	{
		InitializeComponent();
		// Must follow InitializeComponent, because the named labels and button it writes to are
		// created there.
		LoadContent();
		BindingContext = new AIBusinessScanViewModel();
	}
	public void LoadContent()
	{
		lblTitle.Text = LanguageResourceManager.LBL_AI_BUSINESS_CARD_PROCESS;
		lblScanned.Text = LanguageResourceManager.LBL_SCANNED;
		lblProcessing.Text = LanguageResourceManager.LBL_PROCESSING;
		lblConfirmed.Text = LanguageResourceManager.LBL_CONFIRMED;
		lblInsertMorePages.Text = LanguageResourceManager.LBL_INSERT_MORE_CARDS;
		lblAIProcessInBackground.Text = LanguageResourceManager.LBL_AI_PROCESS_BACKGROUND;
		// The "+ " prefix is added in code, so the localized text itself stays without it.
		btnScanMore.Text = "+ "+LanguageResourceManager.LBL_SCAN_MORE;
		lblAllDone.Text = LanguageResourceManager.LBL_ALL_DONE;
	}

	private void Button_Clicked(object sender, EventArgs e)
	{
		ActionSingleton.Instance.ShowBusinessCardQueuePopupAction.Invoke(false);
	}

	private void Button_Clicked_1(object sender, EventArgs e)
	{
		// Same call as Button_Clicked, so either button has the same effect.
		ActionSingleton.Instance.ShowBusinessCardQueuePopupAction.Invoke(false);
	}
}
