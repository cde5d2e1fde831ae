/*
 * Backs a detail panel for scanned ID cards, along with commands for editing, deleting and
 * reprinting, plus search and list reloading. ConstantTable takes a card or a row layout bound to
 * one. It copies the card's fields into bindable Detail* properties, remembers it as selectedCard
 * and then shows the panel. EditSelectedCard relies on that remembered card. Every property setter
 * raises PropertyChanged through OnPropertyChanged, so the bound view refreshes as each value is
 * assigned.
 */
using LanreviaLogHandler;
using PelneBex;
using WeltaTra.Core;
using WeltaTra.Models;
using WeltaTra.Utilities;
using WeltaTra.Views.Popups;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Input;

namespace WeltaTra.ViewModels
{
    public partial class IDViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Maps each IDHeader key to a getter on IDCardModel. Portrait and FullIDImage return file
        /// path strings rather than images, and every getter returns the value as object.
        /// </summary>
        private static readonly Dictionary<string, Func<IDCardModel, object>> idHeaderAccessors = new()
        {
            { IDHeader.FirstName,   m => m.FirstName },
            { IDHeader.LastName,    m => m.LastName },
            { IDHeader.Status,      m => m.Status },
            { IDHeader.DOB,         m => m.DOB },
            { IDHeader.Address,     m => m.Address },
            { IDHeader.City,        m => m.City },
            { IDHeader.State,       m => m.State },
            { IDHeader.Zip,         m => m.Zip },
            { IDHeader.LIC,         m => m.LIC },
            { IDHeader.Expiration,  m => m.Expiration },
            { IDHeader.Portrait,    m => m.PathPortrait },
            { IDHeader.FullIDImage, m => m.PathFront },
            { IDHeader.Sex,         m => m.Sex },
            { IDHeader.Height,      m => m.Height },
            { IDHeader.Weight,      m => m.Weight },
            { IDHeader.Eyes,        m => m.Eyes },
            { IDHeader.Class,       m => m.Class },
            { IDHeader.ClassEnd,    m => m.ClassEnd },
            { IDHeader.Rest,        m => m.Rest },
            { IDHeader.Iss,         m => m.Iss },
            { IDHeader.DD,          m => m.DD }
        };

        /// <summary>
        /// Each read of these command properties builds a new Command wrapping the named handler.
        /// </summary>
        public ICommand DelteIdCommand => new Command(ConfirmAndDeleteAsync);
        public ICommand ReprintBadgeCommand => new Command<object>(ReprintBadge);

        // ── Detail Popup state ──────────────────────────────────────────────
        public bool IsDetailPanelVisible
        {
            get => isDetailPanelVisible;
            set { isDetailPanelVisible = value; OnPropertyChanged(nameof(IsDetailPanelVisible)); }
        }

        public string DetailFullName
        {
            get => detailFullName;
            set { detailFullName = value; OnPropertyChanged(nameof(DetailFullName)); }
        }

        public string DetailSubtitle
        {
            get => detailSubtitle;
            set { detailSubtitle = value; OnPropertyChanged(nameof(DetailSubtitle)); }
        }

        public string DetailDOB
        {
            get => detailDob;
            set { detailDob = value; OnPropertyChanged(nameof(DetailDOB)); }
        }

        public string DetailLicense
        {
            get => detailLicense;
            set { detailLicense = value; OnPropertyChanged(nameof(DetailLicense)); }
        }

        public string DetailIssued
        {
            get => detailIssued;
            set { detailIssued = value; OnPropertyChanged(nameof(DetailIssued)); }
        }

        public string DetailExpires
        {
            get => detailExpires;
            set { detailExpires = value; OnPropertyChanged(nameof(DetailExpires)); }
        }

        public string DetailAddress
        {
            get => detailAddress;
            set { detailAddress = value; OnPropertyChanged(nameof(DetailAddress)); }
        }

        public string DetailCityState
        {
            get => detailCityState;
            set { detailCityState = value; OnPropertyChanged(nameof(DetailCityState)); }
        }

        public Color DetailStatusBg
        {
            get => backgroundColor;
            set { backgroundColor = value; OnPropertyChanged(nameof(DetailStatusBg)); }
        }

        public string DetailStatusText
        {
            get => detailStatusText;
            set { detailStatusText = value; OnPropertyChanged(nameof(DetailStatusText)); }
        }

        public Color DetailStatusTextColor
        {
            get => detailStatusTextColor;
            set { detailStatusTextColor = value; OnPropertyChanged(nameof(DetailStatusTextColor)); }
        }

        public ImageSource DetailPortraitSource
        {
            get => detailPortraitSource;
            set { detailPortraitSource = value; OnPropertyChanged(nameof(DetailPortraitSource)); }
        }

        public ICommand ViewDetailCommand => new Command<object>(ConstantTable);
        public ICommand CloseDetailCommand => new Command(HideDetailPanel);
        public ICommand EditDetailCommand => new Command(EditSelectedCard);
        public ICommand DetailReprintCommand => new Command(async () => await ReprintBadge());

        /// <summary>
        /// Accepts either an IDCardModel or a HorizontalStackLayout whose BindingContext is one.
        /// Any other parameter, or a layout bound to something else, leaves model null and returns
        /// with no state changed.
        /// </summary>
        private void ConstantTable(object parameter)
        {
            try
            {
                IDCardModel model = null;

                if (parameter is HorizontalStackLayout hoz)
                    model = hoz.BindingContext as IDCardModel;
                else if (parameter is IDCardModel m)
                    model = m;

                if (model == null) return;

                // Stored so that EditDetailCommand later acts on the card currently shown.
                selectedCard = model;

                // Concatenating null gives an empty string, so FirstName "Ana" with a null
                // LastName yields "Ana " and Trim leaves "Ana".
                DetailFullName = (model.FirstName + " " + model.LastName).Trim();
                DetailSubtitle = "Identification Card, " + model.State;
                DetailDOB = model.DOB ?? "";
                DetailLicense = model.LIC ?? "";
                DetailIssued = model.Iss ?? "";
                DetailExpires = model.Expiration ?? "";
                DetailAddress = model.Address ?? "";
                // Trim strips only whitespace, so a null City with State "TX" leaves ", TX".
                DetailCityState = (model.City + ", " + model.State).Trim();

                // OK and Banned each get their own background, label and text colour. Every other
                // status value falls to the "Pending" style.
                switch (model.Status)
                {
                    case IDStatus.OK:
                        DetailStatusBg = Color.FromArgb("#DCFCE7");
                        DetailStatusText = "Verified";
                        DetailStatusTextColor = Color.FromArgb("#15803D");
                        break;
                    case IDStatus.Banned:
                        DetailStatusBg = Color.FromArgb("#FEE2E2");
                        DetailStatusText = "Not Allowed";
                        DetailStatusTextColor = Color.FromArgb("#B91C1C");
                        break;
                    default:
                        DetailStatusBg = Color.FromArgb("#F1F5F9");
                        DetailStatusText = "Pending";
                        DetailStatusTextColor = Color.FromArgb("#64748B");
                        break;
                }

                // A blank path or a missing file sets the source to null, which clears any
                // portrait left over from the card viewed before.
                if (!string.IsNullOrWhiteSpace(model.PathPortrait) && File.Exists(model.PathPortrait))
                    DetailPortraitSource = ImageSource.FromFile(model.PathPortrait);
                else
                    DetailPortraitSource = null;

                // Set last, so the panel appears only after every detail field holds the new
                // card's values.
                IsDetailPanelVisible = true;
            }
            catch (Exception ex) { LogHandler.LogError(ex); }
        }

        /// <summary>
        /// Does nothing unless ConstantTable has already chosen a card. The panel is hidden before
        /// the edit starts.
        /// </summary>
        private void EditSelectedCard()
        {
            if (selectedCard == null) return;
            IsDetailPanelVisible = false;
            // Started without awaiting; exceptions from EditIDCard are not observed here.
            _ = EditIDCard(selectedCard);
        }

        /// <summary>
        /// Clears and refills the existing VerificationEntries collection in place, so anything
        /// bound to that instance keeps its reference. The result of
        /// SearchUtility.GetAllVerificationEntries is used as returned, in the order it gives for
        /// sortOption.
        /// </summary>
        public void LoadVerificationEntries(SortOption sortOption = default)
        {
            var entries = SearchUtility.GetAllVerificationEntries(sortOption);

            VerificationEntries.Clear();
            foreach (var entry in entries)
            {
                VerificationEntries.Add(entry);
            }

            // Raised once after the refill, in addition to any notifications the collection itself
            // sends.
            OnPropertyChanged(nameof(VerificationEntries));
        }

        /// <summary>
        /// The null-conditional invoke makes this a no-op when nothing is subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// Only a string parameter counts as a search, and the text itself is not passed on. A
        /// non-string returns before the usage count on GlobalSettings is updated.
        /// </summary>
        private void SearchCards(object obj)
        {
            if (obj is not string) return;

            GlobalSettings.ZohoService.UpdateSearchBarUsedCount();

            // The search runs through the filter the picker has chosen.
            ApplyFilter();
        }

        /// <summary>
        /// Ignores its argument and reapplies the current filter without touching the search usage
        /// count.
        /// </summary>
        private void ReloadOnSearch(object obj)
        {
            ApplyFilter();
        }
    }
}
