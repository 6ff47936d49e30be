/*
 * Code-behind for the settings panel, bound to the shared AudioViewModel instance. The Orientation
 * setter rebuilds the LayoutRoot grid, five rows by two columns in portrait and three by three
 * otherwise, and moves each control into its cell. On load the sound picker is filled from
 * SettingsManager and restored to the saved oscillator before any handlers are attached. Picking a
 * sound saves it and sets the view model's oscillator, while NotifyView from the view model moves
 * the picker to the matching item. The time signature button opens a dialog whose result is
 * written back to the view model; DialogShowing reports when that dialog opens and closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using ObreNo.MetronomeEngine;
using ObreNo.Common;
using ObreNo.Common.Events;
using ObreNo.Common.Tools;
using ShakeGestures;
using System.IO.IsolatedStorage;
using ObreNo.Common.Data;
using Microsoft.Phone.Info;
using Microsoft.Devices;

namespace ObreNo.Controller {
    public partial class SettingsView : UserControl {
        #region Properties
        private PageOrientation m_orientation = PageOrientation.Portrait;
        public PageOrientation Orientation
        {
            get { return m_orientation; }
            set
            {
                // A showing dialog is dismissed before the relayout, on every set. The default
                // branch sends any value other than the three portrait ones to the landscape
                // layout.
                m_orientation = value;
                if (m_transientDialog != null && m_transientDialog.IsShowing)
                {
                    m_transientDialog.Dismiss();
                    if (DialogShowing != null)
                        DialogShowing(this, new DialogEventArgs() { IsShowing = false });
                }
                switch (m_orientation)
                {
                    case PageOrientation.Portrait:
                    case PageOrientation.PortraitUp:
                    case PageOrientation.PortraitDown:
                        {
                            // Portrait rows 0, 1, 3 and 4 share the space equally, and row 2,
                            // which holds SoundPicker, sizes to its content; the two columns are
                            // equal.
                            LayoutRoot.RowDefinitions.Clear();
                            for (int i = 0; i <= 4; i++)
                            {
                                RowDefinition row = new RowDefinition();
                                if (i == 2)
                                    row.Height = new GridLength(1, GridUnitType.Auto);
                                else
                                    row.Height = new GridLength(1, GridUnitType.Star);
                                LayoutRoot.RowDefinitions.Add(row);
                            }
                            LayoutRoot.ColumnDefinitions.Clear();
                            for (int i = 0; i <= 1; i++)
                            {
                                ColumnDefinition col = new ColumnDefinition();
                                col.Width = new GridLength(1, GridUnitType.Star);
                                LayoutRoot.ColumnDefinitions.Add(col);
                            }
                            // Only VolumeGrid's span changes here; its row and column stay as they
                            // were already set.
                            Grid.SetColumnSpan(VolumeGrid, 2);

                            Grid.SetRow(SoundPicker, 2);
                            Grid.SetColumn(SoundPicker, 0);
                            Grid.SetColumnSpan(SoundPicker, 2);

                            Grid.SetRow(TimeSignatureButton, 1);
                            Grid.SetColumn(TimeSignatureButton, 0);
                            Grid.SetColumnSpan(TimeSignatureButton, 2);

                            // Rows 3 and 4 each hold a pair of toggles side by side.
                            Grid.SetRow(MuteToggleSwitch, 3);
                            Grid.SetColumn(MuteToggleSwitch, 0);

                            Grid.SetRow(AccentToggleSwitch, 3);
                            Grid.SetColumn(AccentToggleSwitch, 1);

                            Grid.SetRow(ShakeToggleSwitch, 4);
                            Grid.SetColumn(ShakeToggleSwitch, 0);

                            Grid.SetRow(DisplayToggleSwitch, 4);
                            Grid.SetColumn(DisplayToggleSwitch, 1);
                        }
                        break;
                    case PageOrientation.Landscape:
                    case PageOrientation.LandscapeLeft:
                    case PageOrientation.LandscapeRight:
                    default:
                        {
                            // In landscape, row 0 gets 1.3 star, row 1 is auto and row 2 gets 1
                            // star, so row 0 receives 1.3/2.3, about 57%, of the star height.
                            // Column 0 is auto and columns 1 and 2 split the remaining width
                            // equally.
                            LayoutRoot.RowDefinitions.Clear();
                            for (int i = 0; i <= 2; i++)
                            {
                                RowDefinition row = new RowDefinition();
                                if (i == 0)
                                    row.Height = new GridLength(1.3, GridUnitType.Star);
                                else if (i == 2)
                                    row.Height = new GridLength(1, GridUnitType.Star);
                                else
                                    row.Height = new GridLength(1, GridUnitType.Auto);
                                LayoutRoot.RowDefinitions.Add(row);
                            }
                            LayoutRoot.ColumnDefinitions.Clear();
                            for (int i = 0; i <= 2; i++)
                            {
                                ColumnDefinition col = new ColumnDefinition();
                                if (i == 0)
                                    col.Width = new GridLength(1, GridUnitType.Auto);
                                else
                                    col.Width = new GridLength(1, GridUnitType.Star);
                                LayoutRoot.ColumnDefinitions.Add(col);
                            }

                            // Column 0 stacks the volume grid, the sound picker in row 1 and the
                            // time signature button in row 2. The four toggles fill rows 0 and 1
                            // of columns 1 and 2.
                            Grid.SetColumnSpan(VolumeGrid, 1);

                            Grid.SetRow(SoundPicker, 1);
                            Grid.SetColumn(SoundPicker, 0);
                            Grid.SetColumnSpan(SoundPicker, 1);

                            Grid.SetRow(TimeSignatureButton, 2);
                            Grid.SetColumn(TimeSignatureButton, 0);
                            Grid.SetColumnSpan(TimeSignatureButton, 1);

                            Grid.SetRow(MuteToggleSwitch, 0);
                            Grid.SetColumn(MuteToggleSwitch, 1);

                            Grid.SetRow(AccentToggleSwitch, 1);
                            Grid.SetColumn(AccentToggleSwitch, 1);

                            Grid.SetRow(ShakeToggleSwitch, 0);
                            Grid.SetColumn(ShakeToggleSwitch, 2);

                            Grid.SetRow(DisplayToggleSwitch, 1);
                            Grid.SetColumn(DisplayToggleSwitch, 2);
                        }
                        break;
                }
            }
        }

        public ListPicker Soundlist
        {
            get { return SoundPicker; }
        }
        public ObreNo.MetronomeEngine.AudioViewModel ViewModel
        {
            get { return this.DataContext as ObreNo.MetronomeEngine.AudioViewModel; }
            set { this.DataContext = value; }
        }
        #endregion
        /// <summary>
        /// Holds the mode last returned by the dialog; it is passed back to each new dialog and
        /// controls whether BeatNote is visible.
        /// </summary>
        bool m_isTimeSignature = true;
        TimeSignatureDialog m_transientDialog;

        public SettingsView()
        {
            InitializeComponent();
            ViewModel = AudioViewModel.Instance;
            Loaded += new RoutedEventHandler(SettingsView_Loaded);
        }
        void SettingsView_Loaded(object sender, RoutedEventArgs e)
        {
            // A repeated load detaches the handlers first, so the restore below does not reach
            // them and they are not attached twice.
            SoundPicker.SelectionChanged -= SoundPicker_SelectionChanged;
            ViewModel.NotifyView -= ViewModel_NotifyView;
            PlaylistManager.Load(ViewModel.SettingValues.GetDefaults());
            SoundPicker.ItemsSource = SettingsManager.Load();

            // Same restore as the playlist: a differing non-empty saved oscillator replaces the
            // current selection while the handlers are still detached.
            if (SoundPicker.SelectedItem != null)
            {
                KeyValuePair<string, object> selectedItem = (KeyValuePair<string, object>)SoundPicker.SelectedItem;
                KeyValuePair<string, object> savedItem = SettingsManager.GetSelectedOscillator();
                if (!string.IsNullOrEmpty(savedItem.Key) && selectedItem.Key != savedItem.Key)
                {
                    SoundPicker.SelectedItem = savedItem;
                }
            }
            SoundPicker.SelectionChanged += new SelectionChangedEventHandler(SoundPicker_SelectionChanged);
            // NotifyView is attached only after the restore, so a notification cannot change the
            // selection while it is still being restored.
            ViewModel.NotifyView += new EventHandler<NotifyViewEventArgs>(ViewModel_NotifyView);
        }
        void SoundPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SoundPicker.SelectedItem == null)
                return;
            KeyValuePair<string, object> selectedItem = (KeyValuePair<string, object>)SoundPicker.SelectedItem;
            SettingsManager.SaveSelectedOscillator(selectedItem);
            // The item's value, taken as a string, is parsed with WaveTypeParse into the
            // oscillator.
            ViewModel.Oscillator = selectedItem.Value.ToString().WaveTypeParse();
        }

        void ViewModel_NotifyView(object sender, NotifyViewEventArgs e)
        {
            // Selects the first item whose value string equals the notified item's string; when
            // the third item matches, the index becomes 2. No match leaves the selection
            // unchanged. A change fires SoundPicker_SelectionChanged, which saves the item and
            // sets Oscillator again.
            int index = 0;
            foreach (KeyValuePair<string, object> item in SoundPicker.Items)
            {
                if (item.Value.ToString().Equals(e.Item.ToString()))
                {
                    SoundPicker.SelectedIndex = index;
                    break;
                }
                index++;
            }
        }


        private void TimeSignatureButton_Click(object sender, RoutedEventArgs e)
        {
            if (DialogShowing != null)
                DialogShowing(this, new DialogEventArgs() { IsShowing = true });

            // A new dialog is created for each click and shown with the current timing values, the
            // running state and the remembered mode.
            m_transientDialog = new TimeSignatureDialog();
            m_transientDialog.DialogDismissed += new EventHandler<TimeSignatureEventArgs>(OnDialogDismissed);
            m_transientDialog.OnShowTransientUI(true, ViewModel.BeatsPerMeasure, ViewModel.BeatNote, ViewModel.Subdivisions, Orientation, ViewModel.IsRunning, m_isTimeSignature);
        }

        private void OnDialogDismissed(object sender, TimeSignatureEventArgs args)
        {
            // The dialog's values are written first and Reset follows. Play is called only when
            // the dialog reports the metronome as running.
            m_isTimeSignature = args.IsTimeSignature;
            BeatNote.Visibility = m_isTimeSignature == true ? Visibility.Visible : Visibility.Collapsed;
            ViewModel.BeatNote = args.BeatNote;
            ViewModel.BeatsPerMeasure = args.BeatsPerMeasure;
            ViewModel.Subdivisions = args.Subdivisions;
            ViewModel.Reset();
            if (args.IsRunning)
                ViewModel.Play();

            if (DialogShowing != null)
                DialogShowing(this, new DialogEventArgs() { IsShowing = false });
        }
        private void volume_ManipulationStarted(Object sender, ManipulationStartedEventArgs e)
        {
            // Marking each manipulation event handled keeps drags on the volume control from
            // bubbling to its ancestors.
            e.Handled = true;
        }
        private void volume_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            e.Handled = true;
        }
        private void volume_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            e.Handled = true;
        }
        public event EventHandler<DialogEventArgs> DialogShowing;
    }
}
