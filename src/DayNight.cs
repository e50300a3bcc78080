    using System;
    using System.Collections.Generic;
    using TMPro;
    using UnityEngine;
    using UnityEngine.Localization;
    using UnityEngine.Localization.Settings;
    using UnityEngine.Rendering;
    using UnityEngine.Rendering.Universal;

    /// <summary>
    /// Keeps an in-game calendar derived from server start time and drives global light, vignette,
    /// fog alpha and location lights from it.
    /// </summary>
    public class DayNight : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI dateDisplay;
        [SerializeField]
        private TextMeshProUGUI timeDisplay;
        // Post processing volume
        [SerializeField]
        private Volume _ppv;
        // Global Light 2D
        [SerializeField]
        private Light2D _globalLight;

        /// <summary>
        /// Game seconds added per real second; with 60, one real second is one game minute.
        /// </summary>
        private float tick = 60f;

        private SceneLoader sceneLoader;
        private Vignette vignette;
        private bool _isInitialized = false;
        
        private float seconds = 0;
        private int mins = 0;
        private int hours = 0;
        private int days = 0;
        private int month = 1;
        private int year = 0;

        /// <summary>
        /// Remembers the last half-minute step handled so a transition runs once per step, not
        /// every FixedUpdate.
        /// </summary>
        private int lastStepUpdated = -1;

        private float _initialGlobalLightIntensity;
        [SerializeField]
        private float _nightTimeGlobalLightIntensity = 0.3f;

        // flag
        private bool _isNormalScene = true;

        // year translation
        [SerializeField]
        private LocalizedString yearTranslation;
        private string yearTranslated;

        // Location lights
        private bool _locationLightsOn = false;
        private bool _currentWorldIsUnderground = false;
        private GameObject _fireLightsWrapper;
        private GameObject _locationLightsWrapper;
        private List<Light2D> _fireLights;
        private List<Light2D> _locationLights;

        // FogAnimation
        /// <summary>
        /// _fogs is a list of all the Fogs on the map, that implement on-the-fly (not setted on Edit time) alpha behaviour
        /// </summary>
        private List<FogAnimate> _fogs;

        private void Awake()
        {
            sceneLoader = gameObject.GetComponent<SceneLoader>();
            _initialGlobalLightIntensity = _globalLight.intensity;

            // Underground worlds skip the 21:00 and 06:00 transitions in FixedUpdate.
            if (WorldProps.Instance.IsHeroWorldUnderground()) {
                _currentWorldIsUnderground = true;
            }

            _fireLights = new List<Light2D>();
            _locationLights = new List<Light2D>();
            _fogs = new List<FogAnimate>();

            // If the profile has no Vignette, vignette stays null and setVigneteIntensity will
            // throw.
            _ppv.profile.TryGet(out vignette);

            // we hide all lights
            this.switchLocationLights(false);
        }

        void OnEnable()
        {
            // Initialization waits for the minimap so the tagged light and fog objects exist when
            // searched.
            MinimapGenerator.OnMinimapGenerated += this.Initialize;
        }

        void OnDisable()
        {
            MinimapGenerator.OnMinimapGenerated -= this.Initialize;
        }

        void OnDestroy()
        {
            yearTranslation.StringChanged -= OnStringChanged;
        }

        /// <summary>
        /// Order matters: the clock must be parsed before the light, vignette, location lights and
        /// fog are set from it.
        /// </summary>
        private void Initialize()
        {
            this.initializeLightsAndFogs();

            string initialServerStartTime = WorldProps.Instance.GetServerStartTimestamp();
            this.parseServerStartTime(initialServerStartTime);

            this.setGlobalLightIntensity();
            this.setVigneteIntensity();

            // switch Location Lights based on time
            switchLightsBasedOnTime();

            // set fogs intensity based on time
            setFogsIntensity();

            yearTranslation.TableReference = "Game UI Strings";
            yearTranslation.TableEntryReference = "Year";

            yearTranslated = LocalizationSettings.StringDatabase.GetLocalizedString(
                "Game UI Strings",
                "Year"
            ).ToString();

            // Start listening for Y value change, once however often the minimap is generated
            yearTranslation.StringChanged -= OnStringChanged;
            yearTranslation.StringChanged += OnStringChanged;

            // FixedUpdate does nothing until this is set.
            this._isInitialized = true;
        }

        private void setGlobalLightIntensity()
        {
            // Only the night range is set here; between 06:00 and 22:00 the intensity stays at its
            // scene value.
            if (hours >= 22 || hours < 6) {
                _globalLight.intensity = this._nightTimeGlobalLightIntensity;
            }
        }

        private void setVigneteIntensity()
        {
            // Maps light intensity to vignette 0..0.5: initial intensity gives 0, night intensity
            // gives 0.5. Divides by zero if both intensities are equal.
            vignette.intensity.value = 0.5f * (_globalLight.intensity - this._initialGlobalLightIntensity) / (this._nightTimeGlobalLightIntensity - this._initialGlobalLightIntensity);
        }

        private void switchLocationLights(bool state)
        {
            this._locationLightsOn = state;

            foreach(Light2D light in this._locationLights) {
                light.enabled = state;
            }
        }

        /// <summary>
        /// set fogs intensity based on time
        /// </summary>
        private void setFogsIntensity()
        {
            foreach(FogAnimate fog in this._fogs) {
                // Ratio to the daytime intensity; with 1.0 initial and 0.3 at night, fogs get 0.3.
                fog.SetAlphaDecrease(_globalLight.intensity / this._initialGlobalLightIntensity );
            }
        }

        void OnStringChanged(string translatedYear)
        {
            yearTranslated = translatedYear;
        }

        private void initializeLightsAndFogs()
        {
            _fireLightsWrapper = GameObject.FindWithTag("FireLightsWrapper");
            _locationLightsWrapper = GameObject.FindWithTag("LocationLightsWrapper");

            GameObject[] fogs = GameObject.FindGameObjectsWithTag("Fog");

            if (_fireLightsWrapper) {
                foreach (Transform _fireLight in _fireLightsWrapper.transform)
                {
                    // Every direct child is added; a child without Light2D adds null and
                    // switchLocationLights would throw on it.
                    _fireLights.Add(_fireLight.GetComponent<Light2D>());
                }
            }

            if (_locationLightsWrapper) {
                foreach (Transform _locationLight in _locationLightsWrapper.transform)
                {
                    _locationLights.Add(_locationLight.GetComponent<Light2D>());
                }
            }

            foreach (GameObject fog in fogs) {
                _fogs.Add(fog.GetComponent<FogAnimate>());
            }
        }

        /// <summary>
        /// Each real second since server start counts as one game minute, so 1440 real seconds make
        /// one game day.
        /// </summary>
        private void parseServerStartTime(string serverStartTime)
        {
            // 2024-03-24 16:55:00
            long serverStartTimeUnix = ((DateTimeOffset)DateTime.Parse(
                serverStartTime,
                null,
                System.Globalization.DateTimeStyles.AssumeUniversal
            )).ToUnixTimeSeconds();
            long clientNowUnix = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

            // (clientNowUnix - serverStartTimeUnix) -> time in seconds -> transform to integer
            int offsetTime = (int)clientNowUnix - (int)serverStartTimeUnix;

            // how many days -> offsetTime / (60 * 24) -> time in seconds / minutes in one day . Example: 25390 / 1440
            int offsetTimeToDays = offsetTime / (1 * 60 * 24);
            // remainder -> minutes
            int offsetTimeToRemainder = offsetTime % (1 * 60 * 24);

            // how many hours -> offsetTimeToRemainder / 60 . Example: 400 / 60 = 6
            int offsetTimeToHours = offsetTimeToRemainder / (1 * 60);
            // remainde -> mins
            int offsetTimeToMins = offsetTimeToRemainder % (1 * 60);

            // 60 days make one month and 7 months one year. Example: 200 days gives month 3
            // (index 2 plus 1) and day 21.
            int offsetTimeToMonths = offsetTimeToDays / 60;
            int daysRemainder = offsetTimeToDays % 60;
            int offsetTimeToYears = offsetTimeToMonths / 7;
            int monthsRemainder = offsetTimeToMonths % 7;

            this.year = offsetTimeToYears + 1; // year + 1, because we don't want to start with the year 0
            this.month = monthsRemainder + 1; // month + 1, because we don't want to start with the month 0
            // days is already below 60 so the second % 60 changes nothing; the result runs 1..60,
            // as in calcTime.
            this.days = daysRemainder % 60 + 1; // day + 1, because we don't want to start with the day 0
            this.hours = offsetTimeToHours;
            this.mins = offsetTimeToMins;
        }

        /// <summary>
        /// switch Location Lights based on time
        /// </summary>
        private void switchLightsBasedOnTime()
        {
            if (
                this.hours >= 22 || this.hours < 6 || 
                (hours == 21 && this.mins >= 30) || (this.hours == 6 && this.mins < 30)
            ) {
                this.switchLocationLights(true);
            } else {
                this.switchLocationLights(false);
            }
        }

        void FixedUpdate()
        {
            if (!this._isInitialized) {
                return;
            }

            this.calcTime();
            this.displayTime();

            // Two steps per game minute: seconds below 30 give the even step, 30 and up the odd
            // one.
            int minsToSteps = mins * 2;
            int timeStep = minsToSteps + (this.seconds < 30 ? 0 : 1);

            if (_isNormalScene && !_currentWorldIsUnderground) {
                // Only hours 6 and 21 animate; at other hours the light keeps whatever the last
                // step set.
                switch (hours) {
                    case 6 :
                        if (timeStep != this.lastStepUpdated) {
                            this.lastStepUpdated = timeStep;
                            this.startDayMode();
                        }
                        break;
                    case 21 :
                        if (timeStep != this.lastStepUpdated) {
                            this.lastStepUpdated = timeStep;
                            this.startNightMode();
                        }
                        break;
                }
            }
        }

        private void calcTime() {
            // At the default 0.02 s fixed step and tick 60, 1.2 game seconds pass per FixedUpdate.
            this.seconds += Time.fixedDeltaTime * this.tick;
            
            if (this.seconds >= 60) {
                // Subtracts 60, so an overshoot past 60 carries into the next minute.
                this.seconds -= 60;
                this.mins++;
            }

            if (this.mins >= 60)
            {
                this.mins = 0;
                this.hours++;
            }

            if (this.hours >= 24)
            {
                this.hours = 0;
                this.days ++;
            }

            if (this.days > 60)
            {
                this.days = 1;
                this.month ++;
            }
            
            if (this.month >= 8)
            {
                this.month = 1;
                this.year ++;
            }
        }

        private void displayTime() {
            this.timeDisplay.text = String.Format("{0:00}:{1:00}", this.hours, mins);
            this.dateDisplay.text = DatetimeFormatter.GetFormattedDate(this.days, this.month, this.year, this.yearTranslated);
        }

        /// <summary>
        /// brightens the scene step by step between 06:00 -> 07:00
        /// </summary>
        private void startDayMode()
        {
            // Linear ramp over the hour: at 06:30 with night 0.3 and initial 1.0, intensity is
            // 0.65. Integer mins/60 is fine here because the product is float first.
            _globalLight.intensity = this._nightTimeGlobalLightIntensity + (this._initialGlobalLightIntensity - this._nightTimeGlobalLightIntensity) * this.mins / 60;

            // turn OFF fire lights
            if (this._locationLightsOn == true && this.mins == 30) {
                
                // switch Location Lights based on time
                this.switchLocationLights(false);
            }

            // set fogs intensity based on time
            setFogsIntensity();

            // set PPV intensity
            setVigneteIntensity();
        }

        /// <summary>
        /// darkens the scene step by step between 21:00 -> 22:00
        /// </summary>
        private void startNightMode()
        {
            // Mirrors startDayMode: at 21:45 with 0.3 and 1.0, intensity is 0.475.
            _globalLight.intensity = this._nightTimeGlobalLightIntensity + (this._initialGlobalLightIntensity - this._nightTimeGlobalLightIntensity) * (1f - this.mins / 60f);
            
            // turn ON fire lights
            if (this._locationLightsOn == false && this.mins == 30) {
                
                // switch Location Lights based on time
                this.switchLocationLights(true);
            }

            // set fogs intensity based on time
            setFogsIntensity();

            // set PPV intensity
            setVigneteIntensity();
        }

        private void increasePPV()
        {
            // Minutes since 07:00; at 11:00 (240) weight reaches 1.2.
            int elapsedMinutes = (this.hours - 7) * 60 + this.mins;
            _ppv.weight = 1f + 0.2f * elapsedMinutes / 60 / 4;
        }

        private void decreasePPV()
        {
            // Minutes since 17:00; at 21:00 (240) weight drops back to 1.0.
            int elapsedMinutes = (this.hours - 17) * 60 + this.mins;
            _ppv.weight = 1.2f - 0.2f * elapsedMinutes / 60 / 4;
        }
    }
