/*
 * Overlay that starts hidden behind sibling views; ShowCustomPopup places the given view in a
 * white, black-outlined border inset from the edges and raises it to ZIndex 999, and HidePopup
 * drops it back.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;

namespace WeltaTra.CustomViews;

public class ContextPopup : ContentView
{
    Border outerBorder;
    AbsoluteLayout mainAbsoluteLayout;

    public ContextPopup()
    {
        InitializeComponent();
        IsVisible = false;
        ZIndex = -99;
    }

    public void ShowCustomPopup(View content)
    {
        // If content is null, the previous view stays in the border, so showing again without
        // content redisplays it.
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
                Margin = new Thickness(50, 70, 50, 50),
                Stroke = Colors.Black,
                Padding = new Thickness(0, 0, 2, 0),
                StrokeThickness = 1,
                BackgroundColor = Colors.White,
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
            tap.Tapped += (s, e) =>
            {
            };


            mainAbsoluteLayout.Children.Add(outerBorder);

            this.Content = mainAbsoluteLayout;

            Content.GestureRecognizers.Add(tap);
        }
        catch (Exception ex)
        {
            LanreviaLogHandler.LogHandler.LogError(ex);
        }
    }

    public void HidePopup()
    {
        IsVisible = false;
        ZIndex = -99;
    }
}
