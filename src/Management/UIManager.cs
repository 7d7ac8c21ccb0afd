/*
 * Owns the WPF windows and the 3D control, and swaps the skin and language resource dictionaries
 * inside the application's merged dictionaries at run time. The constructor takes merged[0] and
 * merged[1] as the built-in skin and language. Every later swap replaces whichever dictionary sits
 * in that slot, so the skin stays first and the language second. LoadSkins and LoadCultures fill
 * the choices from folders beside the program. SettingsChanged then routes changes back through
 * SetSkin, SetLanguage or a new full-screen form.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Markup;
using System.Xml;
using VeltaZa.SceneViewer.Controls;
using VeltaZa.SceneViewer.Windows;

namespace VeltaZa.SceneViewer.Management
{
    /// <summary>
    /// Creates and keeps the windows and the 3D control, and switches skins, languages and the
    /// full-screen form.
    /// </summary>
    public class UIManager
    {
        public const string DEFAULT_SKIN_NAME = "Default";
        /// <summary>
        /// This culture always heads Cultures after LoadCultures, and it maps to the built-in
        /// dictionary, never to a file.
        /// </summary>
        public const string DEFAULT_CULTURE = "en-US";
        private const string SKINS_FOLDER = "Skins";
        private const string LANGUAGES_FOLDER = "Languages";

        private readonly List<Skin> skins = new List<Skin>();
        private readonly List<string> cultures = new List<string>();

        // App.Main merges the built-in skin first and the localization dictionary second.
        private readonly ResourceDictionary defaultSkin;
        private readonly ResourceDictionary defaultLanguage;
        /// <summary>
        /// These two track the dictionaries merged right now, so Replace can find their slots; the
        /// default fields keep the built-in ones to fall back to.
        /// </summary>
        private ResourceDictionary skinDictionary;
        private ResourceDictionary languageDictionary;

        public UIManager()
        {
            // Keyboard input to the full-screen Windows Forms form.
            WindowsFormsHost.EnableWindowsFormsInterop();

            // With fewer than two merged dictionaries, this indexing throws
            // ArgumentOutOfRangeException.
            Collection<ResourceDictionary> merged = System.Windows.Application.Current.Resources.MergedDictionaries;
            skinDictionary = defaultSkin = merged[0];
            languageDictionary = defaultLanguage = merged[1];

            Control3D = new Control3D();
            // MainWindow must exist before the BindMove calls below, because the bindings are
            // added to its CommandBindings.
            MainWindow = new MainWindow();
            ProgressWindow = new ProgressWindow();
            PropertiesWindow = new PropertiesWindow();

            // Each command runs one InputProcessor step and then redraws at once.
            BindMove(App.MoveForward, () => Viewer.Instance.InputProcessor.MoveForward());
            BindMove(App.MoveBackward, () => Viewer.Instance.InputProcessor.MoveBackward());
            BindMove(App.MoveLeft, () => Viewer.Instance.InputProcessor.MoveLeft());
            BindMove(App.MoveRight, () => Viewer.Instance.InputProcessor.MoveRight());
            BindMove(App.MoveUp, () => Viewer.Instance.InputProcessor.MoveUp());
            BindMove(App.MoveDown, () => Viewer.Instance.InputProcessor.MoveDown());

            Viewer.Instance.Settings.SettingsChanged += Settings_SettingsChanged;
        }

        public Control3D Control3D { get; private set; }
        public MainWindow MainWindow { get; private set; }
        public ProgressWindow ProgressWindow { get; private set; }
        public PropertiesWindow PropertiesWindow { get; private set; }

        /// <summary>
        /// The names of the skins to choose from: the built-in one and those loaded.
        /// </summary>
        public IEnumerable<string> SkinNames
        {
            // Built in first, then the loaded skins in the order they were read; for example,
            // skins named Dark and Light give Default, Dark, Light. The query is lazy, so a later
            // LoadSkins shows up on the next enumeration.
            get { return new[] { DEFAULT_SKIN_NAME }.Concat(skins.Select(s => s.Name)); }
        }

        public IEnumerable<string> Cultures { get { return cultures; } }

        /// <summary>
        /// Reads every skin in the Skins folder beside the program.
        /// </summary>
        public void LoadSkins()
        {
            // Cleared first, so a second call adds no duplicates; a missing folder leaves only the
            // built-in skin.
            skins.Clear();
            string folder = Path.Combine(Viewer.Instance.ApplicationPath, SKINS_FOLDER);
            if (!Directory.Exists(folder))
                return;

            foreach (string file in Directory.GetFiles(folder, "*.xaml"))
            {
                Skin skin;
                // Files that Skin.FromFile rejects are skipped instead of failing the whole load.
                if (Skin.FromFile(file, out skin))
                    skins.Add(skin);
            }
        }

        /// <summary>
        /// The built-in skin for "Default" or a name that is not loaded.
        /// </summary>
        public void SetSkin(string name)
        {
            // An unknown name gives null here and falls back to the built-in skin, so a stale
            // setting never leaves the slot without a skin.
            Skin skin = skins.FirstOrDefault(s => s.Name == name);
            skinDictionary = Replace(skinDictionary, skin != null ? skin.ResourceDictionary : defaultSkin);
        }

        /// <summary>
        /// Lists the built-in language and each Languages/&lt;culture&gt;.xaml beside the program.
        /// </summary>
        public void LoadCultures()
        {
            cultures.Clear();
            cultures.Add(DEFAULT_CULTURE);
            string folder = Path.Combine(Viewer.Instance.ApplicationPath, LANGUAGES_FOLDER);
            // Names are file names without extension: Languages/de-DE.xaml lists de-DE. The file
            // itself is read only when chosen.
            if (Directory.Exists(folder))
                cultures.AddRange(Directory.GetFiles(folder, "*.xaml").Select(Path.GetFileNameWithoutExtension));
        }

        /// <summary>
        /// On the first start takes the system's language when it is listed, then applies the
        /// Culture setting.
        /// </summary>
        public void SetFirstStartLanguage()
        {
            string systemCulture = CultureInfo.CurrentUICulture.Name;
            // Only the first start adopts the system culture, and only if it is listed. On fr-FR
            // with Languages/fr-FR.xaml present, Culture becomes fr-FR; otherwise the stored
            // setting stays.
            if (Viewer.Instance.Settings.FirstStart && cultures.Contains(systemCulture))
                Viewer.Instance.Settings.Culture = systemCulture;

            SetLanguage(Viewer.Instance.Settings.Culture);
        }

        public void ShowHelp()
        {
            // The help page is ApplicationPath/PathToHelp/index.html, opened through the shell.
            Process.Start(Path.Combine(Viewer.Instance.ApplicationPath, Viewer.Instance.Settings.PathToHelp, "index.html"));
        }

        private void SetLanguage(string culture)
        {
            ResourceDictionary dictionary = defaultLanguage;
            // A culture that is not listed falls back to the built-in dictionary instead of
            // opening a missing file. The chosen file is parsed again on every switch.
            if (culture != DEFAULT_CULTURE && cultures.Contains(culture))
            {
                string file = Path.Combine(Viewer.Instance.ApplicationPath, LANGUAGES_FOLDER, culture + ".xaml");
                using (XmlReader reader = XmlReader.Create(file))
                    dictionary = (ResourceDictionary)XamlReader.Load(reader);
            }
            languageDictionary = Replace(languageDictionary, dictionary);
        }

        private static ResourceDictionary Replace(ResourceDictionary present, ResourceDictionary next)
        {
            Collection<ResourceDictionary> merged = System.Windows.Application.Current.Resources.MergedDictionaries;
            // Assigning through the indexer keeps the position, so the skin and the language never
            // trade slots.
            merged[merged.IndexOf(present)] = next;
            return next;
        }

        private void BindMove(RoutedCommand command, Action move)
        {
            // The binding lives on MainWindow, so these commands run only when routed within that
            // window.
            MainWindow.CommandBindings.Add(new CommandBinding(command, delegate
            {
                move();
                Viewer.Instance.DrawScene();
            }));
        }

        private void Settings_SettingsChanged(object sender, SettingChangedEventArgs e)
        {
            // Other settings pass through unhandled.
            switch (e.SettingName)
            {
                case Settings.SETTING_NAME_UI_SKIN_NAME:
                    SetSkin(Viewer.Instance.Settings.UISkinName);
                    break;
                case Settings.SETTING_NAME_CULTURE:
                    SetLanguage(Viewer.Instance.Settings.Culture);
                    break;
                case Settings.SETTING_NAME_FULLSCREEN:
                    // Turning FullScreen on with a scene loaded opens a form on that scene from
                    // the camera's present position. Turning it off, or having no scene, does
                    // nothing here.
                    if (Viewer.Instance.Settings.FullScreen && Viewer.Instance.SceneManager.IsLoaded)
                        new FullscreenForm(Viewer.Instance.SceneManager.SceneImage, Viewer.Instance.ViewpointManager.CurrentPosition).Show();
                    break;
            }
        }
    }
}
