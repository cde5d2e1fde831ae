/*
 * Holds one print history row's description and date as display text.
 */
namespace WeltaTra.ViewModels;

public class DetailPrintHistoryItem { public string Description { get; set; } = ""; public string DateText { get; set; } = ""; }
