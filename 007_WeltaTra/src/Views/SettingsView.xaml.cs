/*
 * Code-behind for a settings panel: the constructor builds the XAML-defined controls, then gives
 * the view its own new SettingsViewModel as binding context. The rest of the class is a set of
 * private static factories. Each returns a typed binding from one view-model member: a command,
 * text, flag or item. Each factory builds a fresh BindingBase on every call and depends only on
 * the view model type, not on any view instance.
 */
using WeltaTra.ViewModels;
using Microsoft.Maui.Controls;

namespace WeltaTra.Views;

public partial class SettingsView : ContentView
{
	public SettingsView()
	{
		// Runs first so the child controls exist before the binding context is set; the context
		// set next then flows down to them through BindingContext inheritance.
		InitializeComponent();
		// Each SettingsView instance gets its own view model, so two views never share this
		// binding source through this constructor.
		BindingContext = new SettingsViewModel();
	}

	/// <summary>
	/// Binding.Create turns the lambda into a typed binding over SettingsViewModel, so the path is
	/// fixed at compile time rather than parsed from a string. A source of another type does not
	/// match it.
	/// </summary>
	private static BindingBase OpenProfileSettingCommandBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.OpenProfileSettingCommand);

	private static BindingBase ImportScanProfilesCommandBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.ImportScanProfilesCommand);

	private static BindingBase ExportScanProfilesCommandBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.ExportScanProfilesCommand);

	/// <summary>
	/// Bindings ending in Text carry display strings, while those ending in Command carry actions.
	/// </summary>
	private static BindingBase BcsLicenseActiveButtonTextBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.BcsLicenseActiveButtonText);

	private static BindingBase BCSLicenseCommandBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.BCSLicenseCommand);

	private static BindingBase IsPasswordSettingVisibleBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.IsPasswordSettingVisible);

	private static BindingBase PasswordSettingsEnabledBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.PasswordSettingsEnabled);

	private static BindingBase PasswordSettingsCommandBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.PasswordSettingsCommand);

	private static BindingBase SwitchPasswordSettingsCommandBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.SwitchPasswordSettingsCommand);

	private static BindingBase DriverLicenseActiveButtonTextBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.DriverLicenseActiveButtonText);

	private static BindingBase DriverLicenseCommandBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.DriverLicenseCommand);

	private static BindingBase IsCheckForNewVersionBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.IsCheckForNewVersion);

	private static BindingBase ScannerSourceSelectedItemTextBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.ScannerSourceSelectedItemText);

	private static BindingBase SelectScannerItemSelectCommandBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.SelectScannerItemSelectCommand);

	/// <summary>
	/// Binds the whole sources collection, while the next factory binds the single chosen item from
	/// it.
	/// </summary>
	private static BindingBase ScannerSourcesBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.ScannerSources);

	private static BindingBase ScannerSourceSelectedItemBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.ScannerSourceSelectedItem);

	private static BindingBase LanguageSelectedItemTextBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.LanguageSelectedItemText);

	private static BindingBase LanguageItemSelectCommandBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.LanguageItemSelectCommand);

	private static BindingBase LanguageSelectedItemBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.LanguageSelectedItem);

	private static BindingBase IsScanEnabledBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.IsScanEnabled);

	private static BindingBase CalibrateYourScannerCommandBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.CalibrateYourScannerCommand);

	private static BindingBase CleanCommandBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.CleanCommand);

	private static BindingBase ResetAllCloudCredCommandBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.ResetAllCloudCredCommand);

	private static BindingBase AddPdfFileToSearchCommandBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.AddPdfFileToSearchCommand);

	private static BindingBase AutoFinishStatusTextBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.AutoFinishStatusText);

	private static BindingBase AutoFinishStatusBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.AutoFinishStatus);

	/// <summary>
	/// Follows the same pattern as every factory above: one member of the view model per binding.
	/// </summary>
	private static BindingBase PridaLioSetUpCommandBinding() =>
		Binding.Create(static (SettingsViewModel vm) => vm.PridaLioSetUpCommand);
}
