using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.StyleSheets;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Storage;
namespace ZenmeRen;

/// <summary>
/// This class has an empty constructor and no members.
/// </summary>
public class PlatformClass1
{
	public PlatformClass1()
	{
	}
}
