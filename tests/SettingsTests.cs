/*
 * Checks that Settings values survive a save and a fresh load, fall back to defaults when stored
 * text is missing or unconvertible, and raise SettingsChanged only for real changes. Load checks
 * go through NewStart, so values come from the configuration file and not from the test's own
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Xunit;

namespace VeltaZa.SceneViewer.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Settings loaded in an application domain of their own, which reads the configuration
        /// file anew, as a new start of the program does.
        /// </summary>
        public class NewStart : MarshalByRefObject
        {
            private readonly Settings settings = new Settings();

            public NewStart()
            {
                // Loading in the constructor fills the instance from the file as soon as the new
                // domain creates it.
                settings.Load();
            }

            public object this[string setting]
            {
                // A misspelt property name makes GetProperty return null, so GetValue then throws.
                get { return typeof(Settings).GetProperty(setting).GetValue(settings, null); }
            }

            public static NewStart Load()
            {
                // Passing the current setup information gives the new domain the same base
                // directory and configuration file.
                AppDomain domain = AppDomain.CreateDomain("new start", null, AppDomain.CurrentDomain.SetupInformation);
                // Because NewStart derives from MarshalByRefObject, the caller gets a proxy, and
                // each indexer read runs inside the new domain.
                return (NewStart)domain.CreateInstanceAndUnwrap(typeof(NewStart).Assembly.FullName, typeof(NewStart).FullName);
            }
        }

        [Fact]
        public void ValuesSavedByOneInstanceAreLoadedByTheNext()
        {
            var saved = new Settings();
            saved.Load();
            saved.AnimationSpeed = 3;
            saved.ShadowDensity = 0.25f;
            saved.Reflection = false;
            saved.Culture = "pl-PL";
            saved.Save();

            NewStart loaded = NewStart.Load();

            Assert.Equal(3, loaded["AnimationSpeed"]);
            Assert.Equal(0.25f, loaded["ShadowDensity"]);
            Assert.Equal(false, loaded["Reflection"]);
            Assert.Equal("pl-PL", loaded["Culture"]);
            Assert.Equal(false, loaded["FirstStart"]);
        }

        [Fact]
        public void AMissingOrUnconvertibleValueLoadsTheDefault()
        {
            var saved = new Settings();
            saved.Load();
            saved.Save();
            Configuration file = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            file.AppSettings.Settings.Remove("ShadowDensity");
            // "fast" cannot be parsed as a number, which tests the unconvertible case; the removal
            // above tests the missing one.
            file.AppSettings.Settings["AnimationSpeed"].Value = "fast";
            file.Save(ConfigurationSaveMode.Modified);

            NewStart loaded = NewStart.Load();

            Assert.Equal(0.5f, loaded["ShadowDensity"]);
            Assert.Equal(8, loaded["AnimationSpeed"]);
        }

        [Fact]
        public void SettingsChangedFiresOncePerRealChangeAndNotWhenSwitchedOff()
        {
            var settings = new Settings();
            settings.Load();
            var changed = new List<string>();
            settings.SettingsChanged += (s, e) => changed.Add(e.SettingName);

            settings.AnimationSpeed = settings.AnimationSpeed + 1;
            // Assigning the current value is no real change, so nothing may be added.
            settings.AnimationSpeed = settings.AnimationSpeed;
            settings.FireSettingChanged = false;
            // With firing off, this real change must add nothing, leaving only the first name.
            settings.LoopAnimation = !settings.LoopAnimation;

            Assert.Equal(new[] { "AnimationSpeed" }, changed);
        }
    }
}
