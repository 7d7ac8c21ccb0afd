using System;
using System.Configuration;
using System.Globalization;
using System.Reflection;

namespace VeltaZa.SceneViewer
{

    /// <summary>
    /// Holds the settings of the viewer with saving to and loading from the configuration file known from Windows applications.
    /// If you want to create a new setting on your own, create a property and add the SettingAttribute Attribute to it.
    /// This will make the setting available in the configuration file. If needed add the setting to the UI.
    /// </summary>
    public class Settings
    {
        #region Fields

        /// <summary>
        /// Holds the current configuration.
        /// </summary>
        private readonly Configuration m_Configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Settings"/> class.
        /// </summary>
        public Settings()
        {
            // Change events are on by default. Callers can switch them off while they set many
            // values at once, for example during Load.
            this.FireSettingChanged = true;
        }

        /// <summary>
        /// Has no SettingAttribute, so Load, Save and SetAllSettingsToDefault skip this property
        /// and it is never persisted.
        /// </summary>
        public bool FireSettingChanged { get; set; }
        #endregion Constructor


        #region SettingsChanged

        /// <summary>
        /// Occurs when the settings have been changed
        /// </summary>
        public event EventHandler<SettingChangedEventArgs> SettingsChanged;

        #endregion SettingsChanged




        #region Methods
        /// <summary>
        /// Loads the settings from the configuration file.
        /// </summary>
        public void Load()
        {
            // Only a ConfigurationException from reading the file leads to the all-defaults path.
            // A failed conversion of a single value is handled inside the loop and only affects
            // that value.
            try
            {
                // Every public property carrying a SettingAttribute is loaded. Adding such a
                // property is enough to have it read here, with no other change.
                foreach (PropertyInfo property in this.GetType().GetProperties())
                {
                    SettingAttribute setting;
                    if (Settings.GetSettingAttribute(property, out setting))
                    {
                        // Values are read from the application settings section through
                        // ConfigurationManager, under the attribute's Name rather than the
                        // property name. A key missing from the file gives null here and falls
                        // through to the default.
                        string value = ConfigurationManager.AppSettings[setting.Name];
                        object parameter = null;
                        try
                        {
                            if (value != null)
                            {
                                // Parsed with the invariant culture, the same culture that Save
                                // writes with, so 0.5 reads back as 0.5 under any culture.
                                parameter = Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture);
                            }
                        }
                        catch
                        {
                            // Ignore value since it seems to be invalid because we could not convert the value
                        }
                        finally
                        {
                            // Runs whether conversion succeeded, failed or was skipped, so every
                            // setting ends up with either the stored value or its default.
                            // SetValue does not convert, so DefaultValue must already have the
                            // exact property type. A float property needs 1.0f, not 1.0. Each
                            // assignment goes through the setter and raises SettingsChanged when
                            // the value differs, unless FireSettingChanged is false.
                            property.SetValue(this, parameter ?? setting.DefaultValue, null);
                        }
                    }
                }
            }
            catch (ConfigurationException)
            {
                // In case the configuration file could not be read, use the default values
                this.SetAllSettingsToDefault();
            }
        }

        /// <summary>
        /// Saves the settings to the configuration file.
        /// </summary>
        public void Save()
        {
            // Set before the loop so the saved file always records FirstStart as False. Loading
            // that file afterwards no longer reports a first start.
            this.FirstStart = false;
            // Writes the in-memory values into m_Configuration, the file opened once for the
            // executable when this instance was created.
            foreach (PropertyInfo property in this.GetType().GetProperties())
            {
                SettingAttribute setting;
                if (Settings.GetSettingAttribute(property, out setting))
                {
                    // Removing before adding leaves exactly one entry per key, whether or not the
                    // key was already present.
                    this.m_Configuration.AppSettings.Settings.Remove(setting.Name);
                    // Written with the invariant culture, which Load parses back with
                    // Convert.ChangeType.
                    this.m_Configuration.AppSettings.Settings.Add(setting.Name, Convert.ToString(property.GetValue(this, null), CultureInfo.InvariantCulture));
                }
            }
            try
            {
                // Saves only the sections that were modified. Read or write failures are
                // swallowed, so a failed save leaves the values in memory unchanged and reports
                // nothing to the caller.
                this.m_Configuration.Save(ConfigurationSaveMode.Modified, false);
            }
            catch (ConfigurationException)
            {
                // Silently ignore exception since it seems that configuration file could not be opened for saving
            }
            catch (System.IO.IOException)
            {

            }


        }


        /// <summary>
        /// Gets the default value of a specific setting.
        /// </summary>
        /// <typeparam name="T">Type of setting</typeparam>
        /// <param name="settingName">Name of the setting.</param>
        /// <returns>Returns the default value if found a setting with the specified name and type, otherwise the default of T.</returns>
        public static T GetSettingDefaultValue<T>(string settingName)
        {
            // Returned unchanged when no property has the given name or its default is not of type
            // T. For example, an int property declared with a default of 1.0f would yield 0.
            T ret = default(T);
            foreach (PropertyInfo property in typeof(Settings).GetProperties())
            {
                SettingAttribute setting;
                // Matches on the property name, not on the attribute's Name. The two are identical
                // for every setting here, but a setting whose attribute Name differs must still be
                // looked up by its property name.
                if (property.Name == settingName && Settings.GetSettingAttribute(property, out setting) && setting.DefaultValue is T)
                {
                    // If several properties matched, the last one would win. Property names are
                    // unique within a type, so at most one matches.
                    ret = (T)setting.DefaultValue;
                }
            }
            return ret;
        }

        /// <summary>
        /// Gets the custom SettingAttribute attribute from the given property
        /// </summary>
        /// <param name="attributeProvider">The attribute provider.</param>
        /// <param name="attribute">The attribute.</param>
        /// <returns>True if Attribute exists otherwise false</returns>
        private static bool GetSettingAttribute(ICustomAttributeProvider attributeProvider, out SettingAttribute attribute)
        {
            // Inherited attributes are not considered. SettingAttribute does not allow multiple
            // use, so at most one instance is found.
            object[] objs = attributeProvider.GetCustomAttributes(typeof(SettingAttribute), false);
            // Yields null when the property has no SettingAttribute, so callers can rely on the
            // return value alone.
            attribute = objs != null && objs.Length > 0 ? objs[0] as SettingAttribute : null;
            return attribute != null;
        }

        /// <summary>
        /// Sets all settings to their defaults defined by <see cref="SettingAttribute"/>
        /// </summary>
        public void SetAllSettingsToDefault()
        {
            // Set all default values
            // Used when the configuration cannot be read. Every property with a SettingAttribute
            // gets its declared default, and each setter fires a change event for any value that
            // actually changes.
            foreach (PropertyInfo property in this.GetType().GetProperties())
            {
                // Same attribute check as GetSettingAttribute, done inline.
                object[] attributes = property.GetCustomAttributes(typeof(SettingAttribute), false);
                if (attributes.Length > 0)
                {
                    // The method is found by its name as a string, so renaming
                    // GetSettingDefaultValue breaks this call at run time, not at compile time.
                    // The generic argument is the property type, so a default of a different type
                    // resolves to that type's default.
                    MethodInfo method = this.GetType().GetMethod("GetSettingDefaultValue").MakeGenericMethod(property.PropertyType);
                    // The method is static, so the instance passed to Invoke is ignored.
                    object defaultvalue = method.Invoke(this, new object[] { property.Name });
                    property.SetValue(this, defaultvalue, null);
                }
            }
        }
        #endregion Methods






        /// <summary>
        /// Name of the FirstStart setting.
        /// </summary>
        public const string SETTING_NAME_FIRST_START = "FirstStart";

        /// <summary>
        /// Gets or sets a value indicating whether this is the first start of the viewer.
        /// </summary>
        [Setting("FirstStart", true)]
        public bool FirstStart { get; set; }


        #region Shading
        /// <summary>
        /// Gets or sets the global highlight value. In global illumination all light gets transfered to there colors
        /// </summary>
        /// <value>The global highlight.</value>
        private float m_GlobalHighlight;
        /// <summary>
        /// The default must be a float literal for the SetValue call in Load to accept it.
        /// </summary>
        [Setting("GlobalHighlight", 1.0f)]
        public float GlobalHighlight
        {
            get
            {

                return this.m_GlobalHighlight;
            }
            set
            {
                // Compared exactly with !=, so any change to the float, however small, raises the
                // event. Assigning an equal value raises nothing.
                if (this.m_GlobalHighlight != value)
                {
                    this.m_GlobalHighlight = value;
                    // The event carries the constant name, which matches the attribute Name, so
                    // listeners can compare it against the SETTING_NAME_ constants.
                    this.Settings_Changed(SETTING_NAME_GLOBAL_HIGHLIGHT);
                }
            }
        }


        /// <summary>
        /// Name of setting that defines the global highlight
        /// </summary>
        public const string SETTING_NAME_GLOBAL_HIGHLIGHT = "GlobalHighlight";

        /// <summary>
        /// Indicator if scene objects reflect the scene
        /// </summary>
        private bool m_Reflection = false;

        /// <summary>
        /// Name of setting Reflection. This indicates if the scene shoud use reflection.
        /// </summary>
        public const string SETTING_NAME_REFLECTION = "Reflection";

        /// <summary>
        /// Gets or sets a value indicating whether the objects in the scene reflect the world.
        /// </summary>
        [Setting("Reflection", true)]
        public bool Reflection
        {
            get
            {

                return this.m_Reflection;
            }
            set
            {
                // Same guard as the other setters: listeners are notified only when the stored
                // value actually changes.
                if (this.m_Reflection != value)
                {
                    this.m_Reflection = value;
                    this.Settings_Changed(SETTING_NAME_REFLECTION);
                }
            }
        }


        /// <summary>
        /// Holds the shadow density
        /// </summary>
        private float m_ShadowDensity;

        /// <summary>
        /// Name of the setting for the shadow density
        /// </summary>
        public const string SETTING_NAME_SHADOW_DENSITY = "ShadowDensity";

        /// <summary>
        /// Gets or sets the shadow density defined in the range 0..1, where 0 is transparent and 1 is opaque.
        /// </summary>
        /// <value>The shadow density.</value>
        [Setting("ShadowDensity", 0.5f)]
        public float ShadowDensity
        {
            get
            {

                return this.m_ShadowDensity;
            }
            set
            {
                // The doc states a range of 0..1, but the setter stores any float without
                // clamping.
                if (this.m_ShadowDensity != value)
                {
                    this.m_ShadowDensity = value;
                    this.Settings_Changed(SETTING_NAME_SHADOW_DENSITY);
                }
            }
        }


        /// <summary>
        /// Holds the indicator if shadows are enabled
        /// </summary>
        private bool m_EnableShadows = false;
        /// <summary>
        /// Name of the setting "EnableShadows"
        /// </summary>
        public const string SETTING_NAME_ENABLE_SHADOWS = "EnableShadows";
        /// <summary>
        /// Gets or sets a value indicating whether the shadows are enabled.
        /// </summary>
        [Setting("EnableShadows", false)]
        public bool EnableShadows
        {
            get
            {

                return this.m_EnableShadows;
            }
            set
            {
                if (this.m_EnableShadows != value)
                {
                    this.m_EnableShadows = value;
                    this.Settings_Changed(SETTING_NAME_ENABLE_SHADOWS);
                }
            }
        }

        /// <summary>
        /// Holds the indicator if world box is enabled
        /// </summary>
        private bool m_WorldBox;

        /// <summary>
        /// Name of the setting "WorldBox"
        /// </summary>
        public const string SETTING_NAME_WORLDBOX = "WorldBox";

        /// <summary>
        /// Gets or sets a value indicating whether the worldbox is enabled.
        /// </summary>
        [Setting("WorldBox", true)]
        public bool WorldBox
        {
            get
            {

                return this.m_WorldBox;
            }
            set
            {
                if (this.m_WorldBox != value)
                {
                    this.m_WorldBox = value;
                    this.Settings_Changed(SETTING_NAME_WORLDBOX);
                }
            }
        }
        #endregion //Shading
        #region Animation

        #region AnimationSpeed

        /// <summary>
        /// Holds the animation speed
        /// </summary>
        private int m_AnimationSpeed;
        /// <summary>
        /// Name of the animation speed setting
        /// </summary>
        public const string SETTING_NAME_ANIMATION_SPEED = "AnimationSpeed";
        /// <summary>
        /// Gets or sets the speed of animation.
        /// </summary>
        /// <value>The animation speed.</value>
        [Setting("AnimationSpeed", 8)]
        public int AnimationSpeed
        {
            get
            {

                return this.m_AnimationSpeed;
            }
            set
            {
                // An int default is required for this int property, otherwise Load's SetValue
                // fails.
                if (this.m_AnimationSpeed != value)
                {
                    this.m_AnimationSpeed = value;
                    this.Settings_Changed(SETTING_NAME_ANIMATION_SPEED);
                }
            }
        }
        #endregion AnimationSpeed

        #region LoopAnimation
        /// <summary>
        /// Holds the flag indicating that an animation should be replayed
        /// </summary>
        private bool m_LoopAnimation = false;

        /// <summary>
        /// Gets or sets a value indicating whether an animation should be replayed.
        /// </summary>
        [Setting("LoopAnimation", false)]
        public bool LoopAnimation
        {
            get
            {

                return this.m_LoopAnimation;
            }
            set
            {
                if (this.m_LoopAnimation != value)
                {
                    this.m_LoopAnimation = value;
                    // The constant is declared further down in the class. Constants are not
                    // affected by declaration order, so this compiles.
                    this.Settings_Changed(SETTING_NAME_LOOP_ANIMATION);
                }
            }
        }
        #endregion LoopAnimation

        #region AnimationBetweenViewpoints
        /// <summary>
        /// Holds the flag indicating that animation shoudl be shown between the viepoint changes.
        /// </summary>
        private bool m_AnimationBetweenViewpoints = false;

        /// <summary>
        /// Name of the animation between viewpoints setting
        /// </summary>
        public const string SETTING_NAME_ANIMATION_BETWEEN_VIEWPOINTS = "AnimationBetweenViewpoints";

        /// <summary>
        /// Gets or sets a value indicating whether animation should be shown between the viepoint changes.
        /// </summary>
        [Setting("AnimationBetweenViewpoints", false)]
        public bool AnimationBetweenViewpoints
        {
            get
            {

                return this.m_AnimationBetweenViewpoints;
            }
            set
            {
                if (this.m_AnimationBetweenViewpoints != value)
                {
                    this.m_AnimationBetweenViewpoints = value;
                    this.Settings_Changed(SETTING_NAME_ANIMATION_BETWEEN_VIEWPOINTS);
                }
            }
        }
        #endregion AnimationBetweenViewpoints

        /// <summary>
        /// Name of the loop animation setting
        /// </summary>
        public const string SETTING_NAME_LOOP_ANIMATION = "LoopAnimation";

        #endregion //Animation

        #region IPCClient

        /// <summary>
        /// Holds the file name of the IPC remoting cconfiguration file
        /// </summary>
        private string m_IpcConfigurationFilePath;

        /// <summary>
        /// Name of the setting for the IPC Client remoting configuration file
        /// </summary>
        public const string SETTING_NAME_IPC_CONFIGURATION_FILE_PATH = "IpcRemotingConfigurationFilePath";

        /// <summary>
        /// Gets or sets the IPC configuration file path.
        /// </summary>
        /// <value>The IPC configuration file path.</value>
        [Setting("IpcRemotingConfigurationFilePath", "Configs\\ipcc.xml")]

        public string IpcConfigurationFilePath
        {
            get
            {
                return this.m_IpcConfigurationFilePath;
            }
            set
            {
                // A string comparison by value: setting the same path again raises no event.
                if (this.m_IpcConfigurationFilePath != value)
                {
                    this.m_IpcConfigurationFilePath = value;
                    this.Settings_Changed(SETTING_NAME_IPC_CONFIGURATION_FILE_PATH);
                }
            }
        }

        #endregion //IPCClient


        /// <summary>
        /// Holds the Name of the Skin that should be displayed
        /// </summary>
        private string m_UISkinName;

        /// <summary>
        /// The name of the setting "UISkinName"
        /// </summary>
        public const string SETTING_NAME_UI_SKIN_NAME = "UISkinName";

        /// <summary>
        /// Gets or sets the name of the UI skin to use
        /// </summary>
        [Setting("UISkinName", "Default")]
        public string UISkinName
        {
            get
            {
                return this.m_UISkinName;
            }
            set
            {
                if (this.m_UISkinName != value)
                {
                    this.m_UISkinName = value;
                    this.Settings_Changed(SETTING_NAME_UI_SKIN_NAME);
                }
            }
        }



        /// <summary>
        /// Name of the culture setting
        /// </summary>
        public const string SETTING_NAME_CULTURE = "Culture";

        private string m_Culture;

        /// <summary>
        /// Gets or sets the culture to be used to load resources.
        /// </summary>
        [Setting("Culture", "en-US")]
        public string Culture
        {
            get
            {
                return this.m_Culture;
            }
            set
            {
                // Stored as a culture name such as "en-US" and is not validated here. Load parses
                // every value with the invariant culture, not with this setting.
                if (this.m_Culture != value)
                {
                    this.m_Culture = value;
                    this.Settings_Changed(SETTING_NAME_CULTURE);
                }
            }
        }


        /// <summary>
        /// Holds value indicating if visibility of the control panel
        /// </summary>
        private bool m_ControlPannelVisibility;

        /// <summary>
        /// Name of the ControlPannelVisibility setting.
        /// </summary>
        public const string SETTING_NAME_CONTROL_PANNEL_VISIBILITY = "ControlPannelVisibility";

        /// <summary>
        /// Gets or sets a value indicating visibility of the control panel.
        /// </summary>
        /// <value>The control panel visibility.</value>
        [Setting("ControlPannelVisibility", true)]
        public bool ControlPannelVisibility
        {
            // Unlike FirstStart, this and the following panel settings use backing fields so their
            // setters can raise change events.
            get { return this.m_ControlPannelVisibility; }
            set
            {
                if (this.m_ControlPannelVisibility != value)
                {
                    this.m_ControlPannelVisibility = value;
                    this.Settings_Changed(SETTING_NAME_CONTROL_PANNEL_VISIBILITY);
                }
            }
        }

        /// <summary>
        /// Holds value indicating if visibility of the navigation panel
        /// </summary>
        private bool m_NavigationPannelVisibility;

        /// <summary>
        /// Name of the NavigationPannelVisibility setting.
        /// </summary>
        public const string SETTING_NAME_NAVIGATION_PANNEL_VISIBILITY = "NavigationPannelVisibility";

        /// <summary>
        /// Gets or sets a value indicating visibility of the navigation panel.
        /// </summary>
        /// <value>The Navigation panel visibility.</value>
        [Setting("NavigationPannelVisibility", true)]
        public bool NavigationPannelVisibility
        {
            get { return this.m_NavigationPannelVisibility; }
            set
            {
                if (this.m_NavigationPannelVisibility != value)
                {
                    this.m_NavigationPannelVisibility = value;
                    this.Settings_Changed(SETTING_NAME_NAVIGATION_PANNEL_VISIBILITY);
                }
            }
        }



        /// <summary>
        /// Holds value indicating if visibility of the fullscreen
        /// </summary>
        private bool m_FullScreen = false;

        /// <summary>
        /// Name of the FullScren setting.
        /// </summary>
        public const string SETTING_NAME_FULLSCREEN = "FullScreen";

        /// <summary>
        /// Gets or sets a value indicating whether the UI is fullscreen and no borders are show.
        /// </summary>
        [Setting("FullScreen", false)]
        public bool FullScreen
        {
            get { return this.m_FullScreen; }
            set
            {
                if (this.m_FullScreen != value)
                {
                    this.m_FullScreen = value;
                    this.Settings_Changed(SETTING_NAME_FULLSCREEN);
                }
            }
        }

        #region Image quality and rendering mode
        /// <summary>
        /// Name of the image quality setting
        /// </summary>
        public const string SETTING_NAME_IMAGE_QUALITY = "ImageQuality";

        private int m_ImageQuality;

        /// <summary>
        /// Gets or sets the quality for the images. This is a value ranging between 0 and 2 and gives 
        /// if a high quality version or a high speed version should be displayed.
        /// </summary>
        [Setting("ImageQuality", 1)]
        public int ImageQuality
        {
            get
            {
                return this.m_ImageQuality;
            }
            set
            {
                // The doc gives a range of 0 to 2, but the setter accepts any int.
                if (this.m_ImageQuality != value)
                {
                    this.m_ImageQuality = value;
                    this.Settings_Changed(SETTING_NAME_IMAGE_QUALITY);
                }
            }
        }

        /// <summary>
        /// The settings name for the drawing mode
        /// </summary>
        public const string SETTING_NAME_RENDERING_MODE = "RenderingMode";

        /// <summary>
        /// The field initializer is overwritten by Load or by SetAllSettingsToDefault once either
        /// runs.
        /// </summary>
        private int m_RenderingMode = 0;

        /// <summary>
        /// Gets or sets the rendering mode for the viewer. This is value ranging between 0 and 2 ando indicates if the Models are wireframe, surface models or both
        /// </summary>
        [Setting("RenderingMode", 0)]
        public int RenderingMode
        {
            get
            {
                return this.m_RenderingMode;
            }
            set
            {
                if (this.m_RenderingMode != value)
                {
                    this.m_RenderingMode = value;
                    this.Settings_Changed(SETTING_NAME_RENDERING_MODE);
                }
            }
        }

        /// <summary>
        /// The settings name for the reflection type
        /// </summary>
        public const string SETTING_NAME_REFLECTION_TYPE = "ReflectionType";

        private int m_ReflectionType;

        /// <summary>
        /// Gets or sets the reflection type of a surface object in the scene.
        /// </summary>
        [Setting("ReflectionType", 7)]
        public int ReflectionType
        {
            get
            {
                return this.m_ReflectionType;
            }
            set
            {
                // Any int is stored as given. The default of 7 comes only from the attribute.
                if (this.m_ReflectionType != value)
                {
                    this.m_ReflectionType = value;
                    this.Settings_Changed(SETTING_NAME_REFLECTION_TYPE);
                }
            }
        }



        /// <summary>
        /// This Method fires the event for a changed setting.
        /// </summary>
        /// <param name="settingName">Name of the setting.</param>
        private void Settings_Changed(string settingName)
        {
            // Events are suppressed while FireSettingChanged is false, and also when no handler is
            // attached.
            if (FireSettingChanged && this.SettingsChanged != null)
            {
                // Handlers run synchronously on the thread that assigned the setting, before the
                // setter returns.
                this.SettingsChanged.Invoke(this, new SettingChangedEventArgs(settingName));
            }
        }





        #endregion // Image quality


        #region PathToProjects

        private string m_PathToProjects;

        /// <summary>
        /// Name of the path to project setting
        /// </summary>
        public const string SETTING_NAME_PATH_TO_PROJECTS = "PathToProjects";

        /// <summary>
        /// Gets or sets the path to the projects.
        /// </summary>
        /// <value>The path to the projects.</value>
        [Setting("PathToProjects", "Projects")]
        public string PathToProjects
        {
            get
            {
                return this.m_PathToProjects;
            }
            set
            {
                if (this.m_PathToProjects != value)
                {
                    this.m_PathToProjects = value;
                    this.Settings_Changed(SETTING_NAME_PATH_TO_PROJECTS);
                }
            }
        }


        #endregion // PathToProjects

        /// <summary>
        /// Holds the path to the help files
        /// </summary>
        private string m_PathToHelp;

        /// <summary>
        /// Stores the attribute for the path to the help files
        /// </summary>
        public const string SETTING_NAME_PATH_TO_HELP = "PathToHelp";

        /// <summary>
        /// Gets or sets the path to help.
        /// </summary>
        /// <value>The help path.</value>
        [Setting("PathToHelp", "Help")]
        public string PathToHelp
        {
            get { return this.m_PathToHelp; }
            set
            {
                if (this.m_PathToHelp != value)
                {
                    this.m_PathToHelp = value;
                    this.Settings_Changed(SETTING_NAME_PATH_TO_HELP);
                }
            }
        }
    }
    /// <summary>
    /// Class that holds arguments for the e ven SettingChanged
    /// </summary>
    public class SettingChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the name of the setting.
        /// </summary>
        /// <value>The name of the setting.</value>
        public string SettingName { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingChangedEventArgs"/> class.
        /// </summary>
        /// <param name="settingName">Name of the setting.</param>
        public SettingChangedEventArgs(string settingName)
        {
            // Holds one of the SETTING_NAME_ constants when raised by Settings.
            this.SettingName = settingName;
        }
    }

    /// <summary>
    /// SettingAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class SettingAttribute : Attribute
    {
        private string m_Name;
        private object m_DefaultValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingAttribute"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="defaultValue">The default value.</param>
        public SettingAttribute(string name, object defaultValue)
        {
            // The name is the key in the configuration file and must be unique among the settings,
            // because Save removes and re-adds entries by this key.
            this.m_Name = name;
            // Stored as an object and never converted. Its runtime type must equal the property
            // type for Load and GetSettingDefaultValue to use it.
            this.m_DefaultValue = defaultValue;
        }

        /// <summary>
        /// Gets  the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return this.m_Name;
            }
        }
        /// <summary>
        /// Gets the default value.
        /// </summary>
        /// <value>The default value.</value>
        public object DefaultValue
        {
            get
            {
                return this.m_DefaultValue;
            }
        }

    }
}
