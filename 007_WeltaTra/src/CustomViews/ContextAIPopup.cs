/*
 * Overlay that starts hidden behind sibling views; ShowCustomAIPopup places the given view in a
 * transparent, wide-margined border and raises it to ZIndex 999, and HideAIPopup drops it back.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;

namespace WeltaTra.CustomViews;

public class ContextAIPopup : ContentView
{
    Border outerBorder;
    AbsoluteLayout mainAbsoluteLayout;

    public ContextAIPopup()
    {
        InitializeComponent();
        IsVisible = false;
        ZIndex = -99;
    }

    public void ShowCustomAIPopup(View content)
    {
        // A null content keeps whatever view was shown last, and if setup failed and left the
        // border null, only visibility and layering change.
        if (outerBorder != null)
        {
            if (content != null)
            {
                outerBorder.Content = content;
            }
        }

        BackgroundColor = Microsoft.Maui.Graphics.Colors.Transparent;
        IsVisible = true;
        ZIndex = 999;

    }

    private void InitializeComponent()
    {
        try
        {
            StackLayout layout = new StackLayout();

            layout.Spacing = 0;

            // Outer Border (acts like Popup)
            outerBorder = new Border
            {
                Margin = new Thickness(300, 85, 300, 50),
                Stroke = Colors.Transparent,
                Padding = new Thickness(0, 0, 2, 0),
                StrokeThickness = 0,
                BackgroundColor = Colors.Transparent,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle()
                {
                    CornerRadius = new CornerRadius(2, 2, 2, 2)
                }
            };

            mainAbsoluteLayout = new AbsoluteLayout()
            {
                BackgroundColor = Colors.Transparent
            };

            AbsoluteLayout.SetLayoutBounds(outerBorder, new Rect(0, 0, 1, 1));

            AbsoluteLayout.SetLayoutFlags(outerBorder, Microsoft.Maui.Layouts.AbsoluteLayoutFlags.All);

            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => {};


            mainAbsoluteLayout.Children.Add(outerBorder);

            this.Content = mainAbsoluteLayout;

            Content.GestureRecognizers.Add(tap);
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    public void HideAIPopup()
    {
        IsVisible = false;
        ZIndex = -99;
    }
}
