/*
 * Holds the viewer application's shared state: the 3D engine attachment, the scene graph, the
 * settings, and the UI, input, animation, viewpoint, remoting and scene managers, all reached
 * through the lazily created Instance. Initialize builds these in a fixed order and raises
 * FrameworkInitialized so that dependents such as AnimationManager can fetch their collaborators;
 * it then opens any scene file passed on the command line. Each setting change is pushed into the
 * scene graph or engine and followed by a redraw. An unhandled exception ends in an error window
 * and shutdown with exit code -1, and Deinitialize tears everything down.
 */
using System;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Forms;
using VeltaZa.Core;
using VeltaZa.Core.Rendering;
using VeltaZa.Mediate;
using VeltaZa.Rendering;
using VeltaZa.Rendering.DrawingEffects;
using VeltaZa.Scene;
using VeltaZa.SceneViewer.Management;
using VeltaZa.SceneViewer.Windows;
using VeltaZa.WinForms;
using System.IO;
using System.Diagnostics;
using System.Windows.Threading;
using VeltaZa.KnowledgeDomain;

namespace VeltaZa.SceneViewer
{
    public class Viewer
    {
        /// <summary>
        /// Created on first access through Instance.
        /// </summary>
        static Viewer instance;

        #region Свойства
        public static Viewer Instance
        {
            get
            {
                if (instance == null)
                    instance = new Viewer();

                return instance;
            }
        }

        /// <summary>
        /// Raised by Initialize with a null sender, once every manager exists and before a
        /// command-line scene is opened.
        /// </summary>
        public event EventHandler FrameworkInitialized;

        public SceneManager SceneManager { get; private set; } // менеджер сцен
        public ControlAdapter ControlAdapter { get { return controlAdapter; } }
       
        public SceneGraph SceneGraph { get { return sceneGraph; } }
        /// <summary>
        /// Folder of the executing assembly, worked out again on every read.
        /// </summary>
        public String ApplicationPath { get { return Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location); } }
        public RemotingManager RemotingManager { get; private set; }
        #endregion

        #region Частные поля

        private ControlAdapter controlAdapter;
        private SceneGraph sceneGraph;
        #endregion

        public Settings Settings { get; private set; }
        public UIManager UIManager { get; private set; }
        public InputProcessor InputProcessor { get; private set; }
        public AnimationManager AnimationManager { get; private set; }
        public ViewpointManager ViewpointManager { get; private set; }

        /// <summary>
        /// Private, so Instance is the only way to get a Viewer.
        /// </summary>
        private Viewer() {}

        #region Интерфейс
        /// <summary>
        /// Step order matters here. Settings must be loaded before graphics setup reads them, and
        /// the UI manager must exist because its Control3D hosts the engine. The scene graph
        /// produced by InitializeGraphics is needed by the input, animation and viewpoint managers.
        /// </summary>
        [EnvironmentPermissionAttribute(SecurityAction.LinkDemand, Unrestricted = true)]
        public void Initialize()
        {
            // Defaults: no debugger break, no remoting, and -1 to mean no file to open.
            bool debug = false;
            bool remoting = false;
            int fileToOpen = -1;

            //присоединяемся к обработчикам необработанных исключений, чтобы уведомить об случившемся пользователя
            AppDomain.CurrentDomain.UnhandledException += (s, e) => GlobalExceptionHandler(s, e);

            System.Windows.Application.Current.DispatcherUnhandledException += (s, e) => GlobalExceptionHandler(s, e);

            //разбираем аргументы командной строки
            string[] cmdLine = Util.ParseCommandLine(Environment.CommandLine);

            // Starts at 1 to skip the first token, which Environment.CommandLine fills with the
            // program path. Flags match case-insensitively, so -d and -D both work. Any other
            // argument naming an existing file is remembered by index, with the last such file
            // winning, and everything else is ignored. For example, "viewer -r a.scn b.scn" with
            // both files present turns on remoting and opens b.scn.
            for (int i = 1; i < cmdLine.Length; i++)
            {
                switch (cmdLine[i].ToUpper())
                {
                    case "-D": // отладка
                        debug = true;
                        break;
                    case "-R": // удалённое управление
                        remoting = true;
                        break;
                    default:
                        // Проверяем файлы
                        if (File.Exists(cmdLine[i]))
                        {
                            fileToOpen = i; // Запоминаем какой из файлов был указан в качестве аругумента
                        }
                        break;
                }
            }

            // запускаемся под отладчиком, если таковой существует
            if (debug)
            {
                // Lets a debugger take over startup here, before any manager is built.
                Debugger.Break();
            }

            Settings = new Settings();
            // Loaded before InitializeGraphics reads the image quality, rendering mode, reflection
            // and shadow values from it.
            Settings.Load();
            Settings.SettingsChanged += Settings_SettingsChanged;

            UIManager = new UIManager();

            if (!InitializeGraphics())
                throw new Exception("Can't initialize 3d graphics.");

            InputProcessor = new InputProcessor();
            // Needs the scene graph camera created by InitializeGraphics.
            InputProcessor.Attach(UIManager.Control3D, SceneGraph.Camera);

            // Built before FrameworkInitialized is raised, since it subscribes in its constructor.
            // ViewpointManager must also exist by then, because the animation manager fetches it
            // in that handler.
            AnimationManager = new AnimationManager(SceneGraph);
            ViewpointManager = new ViewpointManager(SceneGraph.Camera);

            RemotingManager = new RemotingManager(); // Менеджер удалённого управления просмоторщиком

            SceneManager = new SceneManager();
            SceneManager.SceneCleared += SceneManager_SceneCleared;
            SceneManager.SceneLoaded += SceneManager_SceneLoaded;

            UIManager.LoadCultures();
            UIManager.LoadSkins();
            // Skins are loaded before the saved skin name is applied.
            UIManager.SetSkin(Settings.UISkinName);
            UIManager.SetFirstStartLanguage();

            if (remoting) // подключаемся к сервису удалённого управления просмоторщиком, если такова настройка
            {
                RemotingManager.Connect();
            }

            // Raised only after every manager exists, so handlers can read them; AnimationManager
            // uses it to pick up the viewpoint manager and settings.
            if (FrameworkInitialized != null)
                FrameworkInitialized(null, EventArgs.Empty);

            // A command-line scene is opened only after initialization is complete. Then the first
            // viewpoint named "Top" becomes active; if none has that name, the camera stays as
            // loaded.
            if (fileToOpen != -1)
            {
                // Загрузка сцены из файла
                SceneManager.Open(cmdLine[fileToOpen]);

                // Устанавливаем положение наблюдателя на точку обзора сверху
                foreach (Viewpoint vp in ViewpointManager.Viewpoints)
                {
                    if (vp.Name == "Top")
                    {
                        ViewpointManager.ActivateViewpoint(vp);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Attaches the engine to the UI's 3D control with a single view, no four-view frame and no
        /// fullscreen, then takes the scene graph from the resulting adapter. The saved quality,
        /// rendering mode, reflection and shadow settings are copied in before the Attach result is
        /// returned.
        /// </summary>
        public bool InitializeGraphics()
        {
            bool success = PritezaEngine.Instance.Attach(new WindowsFormsControl(this.UIManager.Control3D), false, // не отображаем рамку четыръх видов
                                                  false, // одноэкранный режим
                                                  false, // без полноэкранного режима
                                                  out controlAdapter); // создаём адаптер, управляемый извне

            sceneGraph = controlAdapter.SceneGraph;

            PritezaEngine.Instance.Properties.ImageQuality = (Mediate.ImageQuality)Settings.ImageQuality;
            SceneGraph.RenderingMode = (RenderingMode)Settings.RenderingMode;
            // With reflection switched off, the enum value 0 is used instead of the stored
            // reflection type.
            SceneGraph.ReflectionType = (ReflectionType)(Settings.Reflection ? Settings.ReflectionType : 0);
            SceneGraph.EnableShadows = Settings.EnableShadows;
            SceneGraph.ShadowsDensity = Settings.ShadowDensity;

            return success;
        }

        /// <summary>
        /// Applies a changed setting to the scene graph or engine and then redraws. Reflection and
        /// rendering-mode changes also re-run SceneManager.ProcessScene before drawing, and
        /// unlisted settings are ignored.
        /// </summary>
        void Settings_SettingsChanged(object sender, SettingChangedEventArgs e)
        {
            switch (e.SettingName)
            {
                case Settings.SETTING_NAME_GLOBAL_HIGHLIGHT:
                    // The same highlight value goes into red, green and blue, so the ambient color
                    // is always a gray level.
                    SceneGraph.GlobalAbmientColor = new SlimDX.Color4(Settings.GlobalHighlight,
                        Settings.GlobalHighlight,
                        Settings.GlobalHighlight);
                    DrawScene();
                    break;

                case Settings.SETTING_NAME_REFLECTION:
                    ApplyReflectionSettings();
                    SceneManager.ProcessScene();
                    DrawScene();
                    break;

                case Settings.SETTING_NAME_SHADOW_DENSITY:
                    ApplyShadowDensitySettings();
                    DrawScene();
                    break;

                case Settings.SETTING_NAME_ENABLE_SHADOWS:
                    ApplyShadowsSetting();
                    DrawScene();
                    break;

                case Settings.SETTING_NAME_IMAGE_QUALITY:
                    ApplyImageQualitySetting();
                    DrawScene();
                    break;

                case Settings.SETTING_NAME_RENDERING_MODE:
                    ApplyRenderingModeSetting();
                    SceneManager.ProcessScene();
                    DrawScene();
                    break;

                case Settings.SETTING_NAME_WORLDBOX:
                    ApplyWorldBoxSetting();
                    DrawScene();
                    break;
            }
        }

        /// <summary>
        /// Only the first WorldBox effect found is switched, and with none in the scene nothing
        /// changes. This also runs after each scene load, so a new scene follows the setting.
        /// </summary>
        private void ApplyWorldBoxSetting()
        {
            foreach (IDrawingEffect de in SceneGraph.AllEffects)
            {
                var wb = de as WorldBox;

                if (wb != null)
                {
                    wb.Enabled = Settings.WorldBox;
                    break;
                }
            }
        }

        private void ApplyRenderingModeSetting()
        {
            SceneGraph.RenderingMode = (RenderingMode)(Settings.RenderingMode);
        }

        private void ApplyImageQualitySetting()
        {
            PritezaEngine.Instance.Properties.ImageQuality = (Mediate.ImageQuality)Settings.ImageQuality;
        }

        private void ApplyShadowsSetting()
        {
            SceneGraph.EnableShadows = Settings.EnableShadows;
        }

        private void ApplyShadowDensitySettings()
        {
            SceneGraph.ShadowsDensity = Settings.ShadowDensity;
        }

        private void ApplyReflectionSettings()
        {
            SceneGraph.ReflectionType = (ReflectionType)(Settings.Reflection ? Settings.ReflectionType : 0);
        }

        /// <summary>
        /// Ends any animation abruptly, then detaches the engine from the 3D control.
        /// </summary>
        public void Dispose()
        {
            AnimationManager.EndAnimation(false);
            PritezaEngine.Instance.Detach(ControlAdapter.Control);
        }

        public void DrawScene()
        {
            PritezaEngine.Instance.DrawScene(ControlAdapter);
        }

        /// <summary>
        /// Every dispatcher exception is reported, and reporting shuts the application down.
        /// </summary>
        private static void GlobalExceptionHandler(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            LogException(e.Exception);
        }

        /// <summary>
        /// Domain-level exceptions are reported only when the runtime is terminating.
        /// </summary>
        private static void GlobalExceptionHandler(object sender, UnhandledExceptionEventArgs e)
        {
            // обрабатываем только если ошибка фатальная
            if (e.IsTerminating)
            {
                LogException(e.ExceptionObject as Exception);
            }
        }

        /// <summary>
        /// ExceptionObject need not be an Exception; in that case, as for null, the text comes from
        /// the "unhandledExceptionMessage_UnknownError" application resource.
        /// </summary>
        private static void LogException(Exception exception)
        {
            // достаём текст сообщения
            if (exception != null)
            {
                // показываем его
                ShowDialog(exception.Message);
            }
            else
            {
                // сообщение неизвестно, берём из ресурсов
                string unknown = (string)System.Windows.Application.Current.TryFindResource("unhandledExceptionMessage_UnknownError");

                ShowDialog(unknown);
            }
        }

        /// <summary>
        /// ShowDialog blocks until the user closes the window, and only then does the application
        /// shut down with exit code -1.
        /// </summary>
        private static void ShowDialog(string additionalInformation)
        {
            // выводим сообщение
            var win = new UnhandledExceptionWindow();

            win.AdditionalInformation = additionalInformation;

            win.ShowDialog();

            // выходим
            System.Windows.Application.Current.Shutdown(-1);
        }

        /// <summary>
        /// When the scene manager clears the scene, every drawing object and light is removed from
        /// the graph.
        /// </summary>
        private void SceneManager_SceneCleared(object sender, EventArgs e)
        {
            // Удаление всех объектов из сцены и света
            SceneGraph.RemoveAllDrawingObjects();
            SceneGraph.RemoveAllLights();
        }

        private void SceneManager_SceneLoaded(object sender, EventArgs e)
        {
            ApplyWorldBoxSetting(); // Загрузка из настроек значения вкл./выкл. координатной сетки
        }

        /// <summary>
        /// Shuts down in order: remoting is disconnected, the animation is stopped without further
        /// drawing, settings are saved, the 3D control is disposed and the engine exits.
        /// </summary>
        [EnvironmentPermissionAttribute(SecurityAction.LinkDemand, Unrestricted = true)]
        public void Deinitialize()
        {
            RemotingManager.Disconnect();
            AnimationManager.EndAnimation(false);
            Settings.Save();
            UIManager.Control3D.Dispose();
            PritezaEngine.Instance.Exit();
        }
        #endregion
    }
}
