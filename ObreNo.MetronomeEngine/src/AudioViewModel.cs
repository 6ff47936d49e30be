/*
 * Exposes the metronome's settings as bindable properties over one Synth, and turns the synth's
 * per-buffer beat events into display labels and click notes. Most setters write the value to the
 * synth, copy it into AppSettingValues and raise PropertyChanged, including for derived properties
 * such as TotalBeats. SetSubdivisionPattern builds a label table that OnBeatNumberChanged reads by
 * beat number, and the same handler swaps the sounding note with NoteOff then NoteOn. The synth
 * only derives its buffer length from Tempo and Subdivisions when Synth.Play runs, so the
 * constructor and ChangeSettings both finish with RestartSynth.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ObreNo.Common;
using ObreNo.Common.Data;
using ObreNo.Common.Events;

namespace ObreNo.MetronomeEngine
{
    public class AudioViewModel : INotifyPropertyChanged
    {
        private const Notes DEFAULT_NOTE = Notes.B5;
        private const Notes DOWNBEAT_NOTE = Notes.B6;

        /// <summary>
        /// Created once by the static constructor on first use of the class and returned by
        /// Instance; the constructor is public, so other instances with their own Synth can still
        /// be made.
        /// </summary>
        private static AudioViewModel m_instance;

        static AudioViewModel()
        {
            m_instance = new AudioViewModel();            
        }

        public static AudioViewModel Instance { get { return m_instance; } }

        #region Fields
        /// <summary>
        /// Note currently held on the synth; OnBeatNumberChanged releases it and replaces it on
        /// every tick.
        /// </summary>
        private int m_currentNote = 22;

        /// <summary>
        /// Volume on the 0 to 100 scale, saved when muting so that unmuting can restore it.
        /// </summary>
        private float m_volumeValue = 100f;
    
        /// <summary>
        /// Length of the subdivision label table; beat numbers from the synth above this count
        /// would index past its end. A positive TotalBeats app setting replaces it.
        /// </summary>
        private int m_totalBeats = 128;

        private const string AND = "&";
        private const string A = "a";
        private const string E = "e";

        private Synth m_synth;
        private AppSettingValues m_settingValues;
        /// <summary>
        /// Serializes RestartSynth so two restarts cannot interleave their Reset and Play.
        /// </summary>
        private object lockobject = new object();
        #endregion Fields

        #region Properties

        /// <summary>
        /// Event to be raised when the UI needs to be updated
        /// </summary>
        public event EventHandler<NotifyViewEventArgs> NotifyView;

        public AppSettingValues SettingValues
        {
            get { return m_settingValues; }
        }

        private int m_beatCount = 1;
        public int BeatCount
        {
            get
            {
                return m_beatCount;
            }
            set
            {
                if (m_beatCount != value)
                {
                    m_beatCount = value;
                    OnPropertyChanged("BeatCount");
                }
            }
        }

        private string m_beatCountDisplay = "1";
        public string BeatCountDisplay
        {
            get
            {
                return m_beatCountDisplay;
            }
            set
            {
                if (m_beatCountDisplay != value)
                {
                    m_beatCountDisplay = value;
                    OnPropertyChanged("BeatCountDisplay");
                }
            }
        }

        public int BeatNote
        {
            get
            {
                return m_synth.BeatNote;
            }
            set
            {
                if (m_synth.BeatNote != value)
                {
                    m_synth.BeatNote = value;
                    m_settingValues.BeatNoteValue = value;
                    OnPropertyChanged("BeatNote");
                }
            }
        }

        public int BeatsPerMeasure
        {
            get
            {
                return m_synth.BeatsPerMeasure;
            }
            set
            {
                if (m_synth.BeatsPerMeasure != value)
                { 
                    m_synth.BeatsPerMeasure = value;
                    m_settingValues.BeatsPerMeasureValue = value;
                    OnPropertyChanged("BeatsPerMeasure");
                    // BreakdownNotes, TotalBeats and IsCompoundTimeSignature are all computed from
                    // BeatsPerMeasure, so bound views are told to re-read them. The label table is
                    // not rebuilt here; that only happens when Subdivisions is assigned.
                    OnPropertyChanged("BreakdownNotes");
                    OnPropertyChanged("TotalBeats");
                    OnPropertyChanged("IsCompoundTimeSignature");
                }
            }
        }

        public int Subdivisions
        {
            get
            {
                return m_synth.Subdivisions;
            }
            set
            {                
                // No equality check: every assignment, even of the same value, rebuilds the label
                // table and raises all four notifications.
                m_synth.Subdivisions = value;
                m_settingValues.SubdivisionsValue = value;
                OnPropertyChanged("Subdivisions");
                OnPropertyChanged("BreakdownSubdivisions");
                OnPropertyChanged("TotalBeats");
                OnPropertyChanged("IsCompoundTimeSignature");

                // Runs after the synth holds the new count, because SetSubdivisionPattern reads
                // Subdivisions and IsCompoundTimeSignature back from the synth.
                SetSubdivisionPattern();
            }
        }

        public int BreakdownNotes
        {
            get
            {
                return m_synth.BreakdownNotes;
            }
        }

        public int BreakdownSubdivisions 
        {
            get
            {
                return m_synth.BreakdownSubdivisions;
            }
        }

        public bool IsCompoundTimeSignature
        {
            get
            {
                return m_synth.IsCompoundTimeSignature;
            }
        }

        public int TotalBeats
        {
            get
            {
                // Equals the wrap length of the synth's beat counter: 4 beats with 2 subdivisions
                // gives 8 ticks per measure.
                return BeatsPerMeasure * Subdivisions;
            }
        }

        public double Tempo
        {
            get
            {
                return m_synth.Tempo;
            }
            set
            {
                if (m_synth.Tempo != value)
                {		            
                    // The synth sizes its buffers from Tempo only in Play, so a new tempo is heard
                    // after RestartSynth or the next Play.
                    m_synth.Tempo = value;
                    m_settingValues.TempoValue = value;
                    OnPropertyChanged("Tempo");                
                }
            }
        }

        public float Volume
        {
            get
            {
                // The synth works on 0 to 1; this property scales it to 0 to 100, so 0.85 reads as
                // 85.
                if(m_synth != null)
                    return m_synth.Volume * 100f;

                return 100f;
            }
            set
            {                
                if (m_synth != null)
                {
                    // Values above 100 are cut to 100 here; negative values pass on and the synth
                    // clamps them to 0. For 50, the synth gets 0.5 and the settings keep 50.
                    float localValue = value > 100 ? 100 : value;
                    m_synth.Volume = localValue / 100f;                    
                    m_settingValues.VolumeValue = localValue;                    
                }
                
                OnPropertyChanged("Volume");
                // IsMuted is derived from Volume, so it is notified as well.
                OnPropertyChanged("IsMuted");  
            }
        }

        public bool IsRunning
        {
            get
            {
                return m_synth.IsRunning;
            }
            set
            {                
                // Assigning true always calls Synth.Play, which resets the beat counter and builds
                // a new sound effect, so even a running metronome restarts at beat 1.
                if (value)
                    m_synth.Play();                    
                else                    
                    m_synth.Pause();     
               
                m_settingValues.IsRunningValue = value;
                
                OnPropertyChanged("IsRunning");                
            }
        }

        public bool IsMuted 
        {
            get
            {
                // Muted means a volume of exactly 0, however that level was reached.
                return this.Volume == 0;
            }
            set
            {                                
                if (value)
                {
                    // Saves the current level before silencing; unmuting writes it back through
                    // Volume, which also updates the settings.
                    m_volumeValue = this.Volume;
                    this.Volume = 0;                    
                }
                else                    
                    this.Volume = m_volumeValue;
                
                OnPropertyChanged("IsMuted");                
            }
        }

        private bool m_playAccentBeat = true;
        public bool PlayAccentBeat
        {
            get
            {
                return m_playAccentBeat;
            } 
            set
            {
                if (m_playAccentBeat != value)
                { 
                    m_playAccentBeat = value;
                    m_settingValues.PlayAccentBeatValue = value;
                    OnPropertyChanged("PlayAccentBeat");
                }
            } 
        }

        private bool m_isShakeEnabled;
        public bool IsShakeEnabled
        {
            get
            {
                return m_isShakeEnabled;
            }
            set
            {
                if (m_isShakeEnabled != value)
                {
                    m_isShakeEnabled = value;
                    m_settingValues.IsShakeEnabledValue = value;
                    // Also switches the shake gesture helper on or off so the gesture follows the
                    // setting.
                    ShakeGestures.ShakeGesturesHelper.Instance.Active = value;
                    OnPropertyChanged("IsShakeEnabled");
                }
            }
        }

        private bool m_isDisplayAlwaysEnabled;
        public bool IsDisplayAlwaysEnabled
        {
            get
            {
                return m_isDisplayAlwaysEnabled;
            }
            set
            {
                if (m_isDisplayAlwaysEnabled != value)
                {
                    m_isDisplayAlwaysEnabled = value;
                    m_settingValues.IsDisplayAlwaysEnabledValue = value;
                    UserIdleModeHelper.SetDisplayMode(value);
                    OnPropertyChanged("IsDisplayAlwaysEnabled");
                }
            }
        }

        public WaveType Oscillator
        {
            get
            {
                // Reads the stored setting, not the synth's delegate.
                return m_settingValues.OscillatorValue;
            }
            set
            {
                // Maps the settings enum to a static Oscillator method; a value outside the five
                // cases leaves the synth's waveform as it was, but is still stored and returned by
                // the getter.
                switch (value)
                { 
                    case WaveType.Triangle:
                        m_synth.Oscillator = MetronomeEngine.Oscillator.Triangle;
                        break;
                     case WaveType.Pulse:
                        m_synth.Oscillator = MetronomeEngine.Oscillator.Pulse;
                        break;
                     case WaveType.Square:
                        m_synth.Oscillator = MetronomeEngine.Oscillator.Square;
                        break;
                      case WaveType.Sine:
                        m_synth.Oscillator = MetronomeEngine.Oscillator.Sine;
                        break;
                       case WaveType.Sawtooth:
                        m_synth.Oscillator = MetronomeEngine.Oscillator.Sawtooth;
                        break;
                    default:
                        break;
                }

                m_settingValues.OscillatorValue = value;
                OnPropertyChanged("Oscillator");
            }
        }

        private string m_beatIndicator = "1";
        public string BeatIndicator
        {
            get
            {
                return m_beatIndicator;
            }
            set
            {
                if (m_beatIndicator != value)
                { 
                    m_beatIndicator = value;
                    m_settingValues.BeatIndicatorValue = value;
                    OnPropertyChanged("BeatIndicator");
                }
            }
        }
        #endregion Properties

        #region ViewModels

        /// <summary>
        /// Order matters. Subdivisions must be set before the synth plays, because the beat event
        /// that each buffer raises looks up the subdivision label table.
        /// </summary>
        public AudioViewModel()
        {
            m_settingValues= new AppSettingValues();

            // Only a positive TotalBeats setting replaces the default of 128 labels; zero or below
            // keeps it.
            int totalBeats = ApplicationContext.AppSettings.ToInt("TotalBeats");
            if (totalBeats>0)
                m_totalBeats = totalBeats;        
            
            // BeatsPerMeasure goes straight into the Synth constructor, so its property setter and
            // notifications do not run here.
            m_synth = new Synth(m_settingValues.BeatsPerMeasureValue,ApplicationContext.AppSettings.ToInt("TempoDefault"));
            
            // With zero fade durations the voice starts in Sustain and stops at once, so each
            // click starts and ends without a ramp.
            m_synth.FadeInDuration = 0;
            m_synth.FadeOutDuration = 0;

            // Subscribed before the synth first plays so that every buffer drives the beat
            // display.
            m_synth.OnBeatNumberChanged += OnBeatNumberChanged;
            
            BeatNote = m_settingValues.BeatNoteValue;
            Subdivisions = m_settingValues.SubdivisionsValue;
            // Starts the voice on note 22 through NoteOn, which also marks that note as held until
            // the first beat event's NoteOff releases it.
            m_synth.NoteOn(m_currentNote);
            PlayAccentBeat = m_settingValues.PlayAccentBeatValue;
            Volume = m_settingValues.VolumeValue;
            // Assigning true here starts playback through Synth.Play; RestartSynth below then
            // resets and plays again if the synth is running.
            IsRunning = m_settingValues.IsRunningValue;
            Tempo = m_settingValues.TempoValue;
            IsShakeEnabled = m_settingValues.IsShakeEnabledValue;
            IsDisplayAlwaysEnabled = m_settingValues.IsDisplayAlwaysEnabledValue;
            this.Oscillator = m_settingValues.OscillatorValue;
            BeatIndicator = m_settingValues.BeatIndicatorValue;

            // Resets the synth and, if it was playing, plays again so its buffers use the final
            // Tempo and Subdivisions.
            RestartSynth();
        }

        public void ChangeSettings(Dictionary<string, object> values)
        {
            // The settings object takes the new values first; each property below is then
            // reassigned from it, so the synth and bound views follow.
            SettingValues.ChangeSettings(values);
            PlayAccentBeat = m_settingValues.PlayAccentBeatValue;
            Volume = m_settingValues.VolumeValue;
            IsRunning = m_settingValues.IsRunningValue;
            Tempo = m_settingValues.TempoValue;
            IsShakeEnabled = m_settingValues.IsShakeEnabledValue;
            // Set before Subdivisions so the label table, rebuilt by the Subdivisions setter, sees
            // the new compound time signature.
            BeatsPerMeasure = m_settingValues.BeatsPerMeasureValue;
            BeatNote = m_settingValues.BeatNoteValue;
            Subdivisions = m_settingValues.SubdivisionsValue;
            IsDisplayAlwaysEnabled = m_settingValues.IsDisplayAlwaysEnabledValue;
            BeatIndicator = m_settingValues.BeatIndicatorValue;
            // The oscillator is not reassigned here; its value is handed to NotifyView listeners
            // instead.
            if (NotifyView != null)
                NotifyView(this, new NotifyViewEventArgs { Item = Oscillator });

            RestartSynth();        
        }    

        public void RestartSynth()
        {
            lock (lockobject)
            {
                // Read before Reset, because Reset stops the synth and IsRunning would then read
                // false.
                bool isrunning = this.IsRunning;
                this.Reset();
                if (isrunning)
                    this.Play();
            }
        }

        /// <summary>
        /// Runs for each buffer the synth generates. Downbeat: 33 with accent, otherwise 22. "&amp;"
        /// gives 9, "a" gives 5, "e" gives 0, and anything else gives 22.
        /// </summary>
        private void OnBeatNumberChanged(object sender, BeatNumberChangedEventArgs e)
        {
            BeatCount = e.BeatNumber;
            // The synth's number runs from 1 to BeatsPerMeasure x Subdivisions, and the table is
            // looked up at number - 1.
            BeatCountDisplay = GetSubdivisionPattern(e.BeatNumber);
            
            // Released first because NoteOn ignores a note already marked held; without this step,
            // the same note twice in a row would not restart the click.
            m_synth.NoteOff(m_currentNote);

            // Tick 1 is the first of the measure; the other ticks are told apart by their label.
            if ( BeatCount == 1)
            {
                if (PlayAccentBeat) 
                    m_currentNote = 33;                
                else
                    m_currentNote = 22;
            }
            else if (BeatCountDisplay.Equals(AND))
                m_currentNote = 9;
            else if (BeatCountDisplay.Equals(A))
                m_currentNote = 5;
            else if (BeatCountDisplay.Equals(E))
                m_currentNote = 0;
            else
                m_currentNote = 22;
        
            // The handler runs inside the synth's buffer generation, before the voice renders, so
            // the new note sounds in that same buffer.
            m_synth.NoteOn(m_currentNote);
        }

        /// <summary>
        /// Sets the value of the IsRunning property to true.
        /// </summary>
        public void Play()
        {
            // Goes through the property, so unlike Pause and Stop below it also records the state
            // and raises the IsRunning notification.
            IsRunning = true;
        }

        /// <summary>
        /// Pauses the synth.
        /// </summary>
        public void Pause()
        {            
            // Calls the synth directly, leaving the settings value and the IsRunning notification
            // unchanged.
            m_synth.Pause();            
        }

        /// <summary>
        /// Stops currently running audio.
        /// </summary>
        public void Stop()
        {
            // The synth ignores Stop while it is not playing, including when it is paused.
            m_synth.Stop();
        }

        /// <summary>
        /// Resets the synth.
        /// </summary>
        public void Reset()
        {
            m_synth.Reset();
        }

        public string GetSubdivisionPattern(int beatNumber)
        {
            // Beat numbers start at 1. A number of 0 or above the table length throws from the
            // list indexer, and the table is empty until SetSubdivisionPattern has run.
            return m_subdivisionPattern[beatNumber-1];
        }

        private List<string> m_subdivisionPattern = new List<string>();
        public void SetSubdivisionPattern()
        {
            m_subdivisionPattern.Clear();

            int subdivisions = this.Subdivisions;
            // In compound time a count above 3 is cut to a third: 6 becomes 2, so each displayed
            // beat number then spans two ticks.
            if (IsCompoundTimeSignature && subdivisions > 3)
            {
                subdivisions /= 3;
            }

            // Subdivisions must be at least 1; a value of zero would throw DivideByZeroException
            // in the next lines.
            for (int beatNumber = 1; beatNumber <= m_totalBeats; beatNumber++)
            {
                // With 2 subdivisions, ticks 1 to 4 map to beat numbers 1,1,2,2 and positions
                // 0,1,0,1, giving the labels "1","&","2","&".
                int displayBeatNumber = ((beatNumber - 1) / subdivisions) + 1;

                int nextBeat = ((beatNumber - 1) % subdivisions);
                // Counts divisible by 4 switch the label order: with 4 subdivisions a beat reads
                // "1","e","&","a", and with 3 it reads "1","&","a".
                int remainder = subdivisions % 4;
                string andLabel = AND;
                string aLabel = A;
                string eLabel = A;

                if (remainder == 0)
                {
                    andLabel = E;
                    aLabel = AND;
                    eLabel = A;
                }

                // Position 0 shows the beat number and positions 1 to 3 take the three labels. Any
                // later position, as with 8 subdivisions, gets an empty string.
                if (nextBeat == 0)
                    m_subdivisionPattern.Add(displayBeatNumber.ToString());
                else if (nextBeat == 1)
                    m_subdivisionPattern.Add(andLabel);
                else if (nextBeat == 2)
                    m_subdivisionPattern.Add(aLabel);
                else if (nextBeat == 3)
                    m_subdivisionPattern.Add(eLabel);
                else
                    m_subdivisionPattern.Add(string.Empty);
            }
        }
        #endregion ViewModels

        #region INotifyPropertyChanged Members

        /// <summary>
        /// PropertyChanged event (see INotifyPropertyChanged)
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Used to notify Silverlight that a property has changed.
        /// </summary>
        /// <param name="propertyName">
        /// Name of the property that changed.
        /// </param>
        private void OnPropertyChanged(string propertyName)
        {
            // Runs synchronously on the caller's thread; for BeatCount and BeatCountDisplay, that
            // is inside the synth's buffer generation.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
