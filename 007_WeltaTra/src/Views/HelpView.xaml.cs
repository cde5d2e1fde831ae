/*
 * Builds the help panel, binds it to a new help view model, and fills each heading, message and
 * button with localized text from the language resources right after the XAML loads.
 */
using Microsoft.Maui.Controls.Xaml;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using CommunityToolkit.Maui.Behaviors;
using WeltaTra.Core;
using WeltaTra.ViewModels;

namespace WeltaTra.Views;

public partial class HelpView : ContentView
{
	private HelpPageViewModel viewModel;

	public HelpView()
	{
		// Must run before SetTranslation, because it creates the named labels and buttons that
		// SetTranslation writes to.
		InitializeComponent();

		viewModel = new HelpPageViewModel();
		// Each instance gets its own view model, so XAML bindings on this panel resolve against
		// it.
		BindingContext = viewModel;

		SetTranslation();
	}

	/// <summary>
	/// Runs only from the constructor, so texts reflect the resources at construction time.
	/// </summary>
	private void SetTranslation()
	{
		lblHelpTitle.Text = LanguageResourceManager.LBL_HELP;
		lblSupportTitle.Text = LanguageResourceManager.LBL_SUPPORT;
		lblSupportMsg.Text = LanguageResourceManager.MSG_SUPPORT;

		btnSupportHome.Text = LanguageResourceManager.LBL_SUPPORT_HOME;

		lblIdeaTitle.Text = LanguageResourceManager.LBL_IDEA_TITLE;
		lblIdeaMsg.Text = LanguageResourceManager.MSG_IDEA_FEEDBACK;

		btnSubmit.Text = LanguageResourceManager.LBL_SUBMIT;

		lblAboutusTitle.Text = LanguageResourceManager.LBL_ABOUT_US;
		lblAboutMsg.Text = LanguageResourceManager.MSG_ABOUT_US;

		btnLearnMore.Text = LanguageResourceManager.LBL_LEARN_MORE;

		lblNoticeTitle.Text = LanguageResourceManager.LBL_NOTICE;
		lblNoticeMsg.Text = LanguageResourceManager.MSG_NOTICE;

		btnVewLicenses.Text = LanguageResourceManager.LBL_VIEW_LICENSES;

		lblDataPrivacy.Text = LanguageResourceManager.LBL_DATA_PRIVACY;
		lblDataPrivacyMsg.Text = LanguageResourceManager.MSG_DATA_PRIVACY;
	}
}
