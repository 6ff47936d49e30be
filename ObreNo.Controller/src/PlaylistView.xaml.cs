/*
 * Code-behind for a playlist picker bound to the shared AudioViewModel instance. On load it fills
 * the picker from PlaylistManager, restores the saved selection and only then attaches its
 * handlers; a selection change or a tap saves the selection and pushes that entry's settings into
 * the view model. Add opens an edit dialog whose dismissal saves the current settings under the
 * entered name and selects the last item. Delete removes the selected entry unless it is the
 * default one. DialogShowing is raised with true when a dialog opens and with false when it is
 * closed or dismissed by an orientation change.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using ObreNo.MetronomeEngine;
using ObreNo.Common;
using ObreNo.Common.Data;
using ObreNo.Common.Events;
using Microsoft.Phone.Shell;
using ObreNo.Common.Tools;

namespace ObreNo.Controller
{
    public partial class PlaylistView : UserControl
    {
        /// <summary>
        /// Set by Add and only read when the orientation changes, which dismisses it while it
        /// shows.
        /// </summary>
        PlaylistEditDialog m_transientDialog;
        #region Properties
        /// <summary>
        /// Every set, even to the same value, dismisses a showing dialog and raises DialogShowing
        /// with false; the stored value is also handed to the dialog in Add.
        /// </summary>
        private PageOrientation m_orientation = PageOrientation.Portrait;
        public PageOrientation Orientation
        {
            get { return m_orientation; }
            set
            {
                m_orientation = value;
                if (m_transientDialog != null && m_transientDialog.IsShowing)
                {
                    m_transientDialog.Dismiss();
                    if (DialogShowing != null)
                        DialogShowing(this, new DialogEventArgs() { IsShowing = false });
                }
            }
        }

        public ObreNo.MetronomeEngine.AudioViewModel ViewModel
        {
            // Yields null whenever DataContext is not an AudioViewModel.
            get { return this.DataContext as ObreNo.MetronomeEngine.AudioViewModel; }
            set { this.DataContext = value; }
        }
        public ListPicker Playlist
        {
            get { return PlaylistPicker; }
        }
        #endregion

        public PlaylistView()
        {
            InitializeComponent();
            ViewModel = AudioViewModel.Instance;
            Loaded += new RoutedEventHandler(PlaylistView_Loaded);
        }
        private void PlaylistView_Loaded(object sender, RoutedEventArgs e)
        {
            // A repeated load detaches the handlers first, so the restore below does not reach
            // them and they are not attached twice.
            PlaylistPicker.SelectionChanged -= Playlist_SelectionChanged;
            PlaylistPicker.Tap -= PlaylistPicker_Tap;
            PlaylistPicker.ItemsSource = PlaylistManager.Load(ViewModel.SettingValues.GetDefaults());

            // When the picker already has a selection that differs from the saved one, the saved
            // entry is selected instead; an empty saved key leaves the selection alone. The
            // handlers are still detached here, so this neither saves nor applies settings.
            if (PlaylistPicker.SelectedItem != null)
            {
                KeyValuePair<string, object> selectedItem = (KeyValuePair<string, object>)PlaylistPicker.SelectedItem;
                KeyValuePair<string, object> savedItem = PlaylistManager.GetSelectedItem();
                if (!string.IsNullOrEmpty(savedItem.Key) && selectedItem.Key != savedItem.Key)
                {
                    PlaylistPicker.SelectedItem = savedItem;
                }
            }
            PlaylistPicker.SelectionChanged += new SelectionChangedEventHandler(Playlist_SelectionChanged);
            PlaylistPicker.Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(PlaylistPicker_Tap);
        }

        void PlaylistPicker_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // A tap reapplies the current entry's settings even when the selection does not
            // change; the null arguments are fine because the handler reads neither.
            if (PlaylistPicker.Items != null)
                Playlist_SelectionChanged(null, null);
        }

        private void Playlist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (PlaylistPicker.SelectedItem == null)
                return;
            KeyValuePair<string, object> selectedItem = (KeyValuePair<string, object>)PlaylistPicker.SelectedItem;
            // The selection is saved first, then that key's settings are fetched and handed to the
            // view model.
            PlaylistManager.SaveSelectedItem(selectedItem);
            Dictionary<string, object> setting = PlaylistManager.GetSettings(selectedItem.Key);
            ViewModel.ChangeSettings(setting);
        }
        public void Add()
        {
            if (DialogShowing != null)
                DialogShowing(this, new DialogEventArgs() { IsShowing = true });

            // A new dialog is created for each call, and its dismissal handler is attached before
            // it is shown.
            m_transientDialog = new PlaylistEditDialog();
            m_transientDialog.DialogDismissed += new EventHandler<PlaylistEditEventArgs>(OnDialogDismissed);
            m_transientDialog.OnShowTransientUI(true, ViewModel.BreakdownNotes, ViewModel.BeatNote, ViewModel.BreakdownSubdivisions, Orientation, ViewModel.IsRunning,true);
        }
        private void OnDialogDismissed(object sender, PlaylistEditEventArgs args)
        {
            // Null or empty text saves nothing, but DialogShowing is still raised with false
            // below.
            if (!string.IsNullOrEmpty(args.Text))
            {
                Dictionary<string, object> setting = PlaylistManager.Save(ViewModel.SettingValues.CurrentSettings, (Dictionary<string, object>)PlaylistPicker.ItemsSource, args.Text);

                // Clearing the source first makes the picker rebind even if Save returns the same
                // dictionary object.
                PlaylistPicker.ItemsSource = null;
                PlaylistPicker.ItemsSource = setting;
                // The new entry is taken to be the last item. Selecting it fires
                // Playlist_SelectionChanged, which saves and applies it; with no items the index
                // is -1 and the selection is cleared.
                PlaylistPicker.SelectedIndex = PlaylistPicker.Items.Count - 1;
            }
            if (DialogShowing != null)
                DialogShowing(this, new DialogEventArgs() { IsShowing = false });
        }
        public void Delete()
        {
            // Requires a selection, because unboxing a null SelectedItem to a KeyValuePair throws.
            KeyValuePair<string, object> file = (KeyValuePair<string, object>)PlaylistPicker.SelectedItem;
            string key = ApplicationContext.AppSettings.ToString("PlaylistDefaultKey");
            // The default key comes from the app settings and is matched without regard to case.
            if (file.Key.Equals(key, StringComparison.CurrentCultureIgnoreCase))
            {
                MessageBox.Show("The default selection cannot be deleted.", "default", MessageBoxButton.OK);
                return;
            }
            MessageBoxResult result = MessageBox.Show("Do you want to delete the selection?", "confirm", MessageBoxButton.OKCancel);
            if (result != MessageBoxResult.OK)
                return;

            Dictionary<string, object> setting = PlaylistManager.Delete((Dictionary<string, object>)PlaylistPicker.ItemsSource, file.Key);

            // The picker is rebound the same way as after Add, but no selection is set afterwards.
            PlaylistPicker.ItemsSource = null;
            PlaylistPicker.ItemsSource = setting;
        }
        public event EventHandler<DialogEventArgs> DialogShowing;
    }
}
