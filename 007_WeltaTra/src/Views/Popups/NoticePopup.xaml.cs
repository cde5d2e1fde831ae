/*
 * Shows a notice popup: it sets the title and button text from LanguageResourceManager, then reads
 * notice.html from the app package and shows it in a web view inside a page wrapper, and the
 * button closes it.
 */
using WeltaTra.Core;
using CommunityToolkit.Maui.Views;

namespace WeltaTra.Views.Popups;

public partial class NoticePopup : Popup
{
	public NoticePopup()
	{
		InitializeComponent();
        
        lblTitle.Text = LanguageResourceManager.LBL_NOTICE;
        btnOK.Text = LanguageResourceManager.LBL_OK;

        // This call is not awaited, so the constructor returns before the file is read and the web
        // view fills in later.
        LoadHtmlStringAsync();
    }

    //method to read html string from file.
    private async void LoadHtmlStringAsync()
    {
        using Stream stream = await FileSystem.OpenAppPackageFileAsync("notice.html");
        using StreamReader streamReader = new StreamReader(stream);

        //read and set to notion
        var html = await streamReader.ReadToEndAsync();
        // The prefix and postfix wrap the file's markup in a full page with a UTF-8 charset, a
        // device-width viewport and body styling.
        string notionPrefix = "<!DOCTYPE html> <html lang='ja'> <head> <meta charset='UTF-8'> <meta name='viewport' content='width=device-width, initial-scale=1.0'> <style>body { font-family: Arial, sans-serif; margin: 20px; padding: 0; }</style> </head> <body>";

        string notionPostfix = "</body> </html>";

        string htmlFile = notionPrefix + html + notionPostfix;

        webViewNotice.Source = new HtmlWebViewSource { Html = @htmlFile }; 
    }

    private void Close_Clicked(object sender, EventArgs e)
    {
        CloseAsync();
    }
}
