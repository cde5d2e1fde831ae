/*
 * Holds the display state of one page in a document popup: a bitmap image source plus selection,
 * close-button visibility, page index text, background colour and stroke thickness. Four of these
 * properties raise PropertyChanged from their setters, so bound views refresh when they change.
 */
using Microsoft.Maui.Graphics;
using SkiaSharp.Views.Maui.Controls;
using System.ComponentModel;
using WeltaTra.ViewModels;
using System.Linq.Expressions;

namespace WeltaTra.Views.Popups
{
    public class DocumentProcessModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty string rather than null, so a bound label shows nothing until a page
        /// index is assigned.
        /// </summary>
        private string? pageIndexTxt = string.Empty;
        private Color _backGroundColor = Colors.Transparent;
        private bool _isCloseVisible;
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Auto-property with no notification, so replacing the image after binding does not raise
        /// PropertyChanged.
        /// </summary>
        public SKBitmapImageSource? SKBitmapImageSource { get; set; }

        /// <summary>
        /// Also raises no PropertyChanged, so bindings do not see later changes to it.
        /// </summary>
        public bool IsSelected { get; set; }

        public bool IsCloseVisible
        {
            get => _isCloseVisible;
            // Notifies on every assignment, even when the new value equals the old one.
            set
            {
                _isCloseVisible = value;
                OnPropertyChanged(nameof(IsCloseVisible));
            }
        }

        public string? PageIndexText
        {
            get => pageIndexTxt;
            set
            {
                pageIndexTxt = value;
                OnPropertyChanged(nameof(PageIndexText));
            }
        }

        public Color BackGroundColor
        {
            get => _backGroundColor;
            set
            {
                _backGroundColor = value;
                OnPropertyChanged(nameof(BackGroundColor));
            }
        }

        private int _strokeThickness;

        public int StrokeThickness
        {
            get { return _strokeThickness; }
            set
            {
                _strokeThickness = value;
                OnPropertyChanged(nameof(StrokeThickness));
            }
        }

        /// <summary>
        /// The null-conditional call does nothing when no handler is subscribed, and the method is
        /// virtual so subclasses can override how changes are raised.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
