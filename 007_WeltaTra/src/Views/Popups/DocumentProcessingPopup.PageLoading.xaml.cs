/*
 * Fills the popup's page list from bitmaps, labels each page "n / total" and shows the first page
 * in the preview canvas; labels can be renumbered after the list changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanreviaLogHandler;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using SkiaSharp;
using SkiaSharp.Views.Maui.Controls;

namespace WeltaTra.Views.Popups;

public partial class DocumentProcessingPopup : CommunityToolkit.Maui.Views.Popup<string>
{
	private void LoadPages(List<SKBitmap> pages)
	{
		try
		{
			int totalPage = pages.Count;
			// Every page starts selected. If an exception occurs partway, it is logged and the
			// pages already added stay.
			for (int i = 0; i < totalPage; i++)
			{
				DocumentPages.Add(new DocumentProcessModel
				{
					SKBitmapImageSource = (SKBitmapImageSource)pages[i],
					PageIndexText = $"{i + 1} / {totalPage}",
					IsSelected = true
				});
			}

			if (DocumentPages.Any())
			{
				// The first page becomes the highlighted preview at zoom 100; empty input leaves
				// the preview untouched.
				_selectedDocument = DocumentPages[0];
				previewCanvas.ImageBitmap = _selectedDocument.SKBitmapImageSource.Bitmap;
				previewCanvas.Zoom = 100f;
				_selectedDocument.BackGroundColor = Color.FromArgb("#add8e6");
				_selectedDocument.StrokeThickness = 3;
				_selectedDocument.IsSelected = true;
			}
		}
		catch (Exception ex)
		{
			LogHandler.LogError(ex);
		}
	}

	private void UpdatePageLabels()
	{
		try
		{
			var totalPage = DocumentPages.Count;
			// Numbering follows the current list order, so after removing one of three pages the
			// rest read "1 / 2" and "2 / 2".
			for (var i = 0; i < totalPage; i++)
			{
				var content = DocumentPages[i];
				content.PageIndexText = $"{i + 1} / {totalPage}";
			}
		}
		catch (Exception ex)
		{
			LogHandler.LogError(ex);
		}
	}

	void OnBorderFocused(object input, FocusEventArgs args)
	{
		entryBorder.Stroke = Colors.Black;
	}
}
