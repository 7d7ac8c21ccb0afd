using System;
using System.Linq;
using System.IO;
using System.Xml;
using System.Windows;
using System.Windows.Markup;

namespace VeltaZa.SceneViewer
{
    /// <summary>
    /// A visual skin loaded from a XAML ResourceDictionary file; it is only accepted when that file
    /// marks itself as a skin.
    /// </summary>
    public class Skin
    {
        // ключ для извлечения из скина информации о том, что перед нами именно скин
        public const string KEY_SKIN_DICTIONARY_INDICATE_RESOURCE = "DictionaryType";

        // значение ключа KEY_SKIN_DICTIONARY_INDICATE_RESOURCE
        public const string SKIN_DICTIONARY_INDICATE_RESOURCE_VALUE = "Skin";

        // конструктор
        private Skin(string name, string path, ResourceDictionary containedResource)
        {
            Name = name;
            FilePath = path;
            ResourceDictionary = containedResource;
        }

        // название скина (= название файла без расширения)
        public string Name { get; private set; }

        // путь к скину
        public string FilePath { get; private set; }

        // словарь, содержащий ресурсы скина
        public ResourceDictionary ResourceDictionary { get; private set; }

        // попытка создания скина
        // если файл не является корректнным, то из попытки выходим
        public static bool FromFile(string path, out Skin skin)
        {
            if (path == null)
                throw new ArgumentNullException("path");

            // берём название будущего скина из файла
            string name = Path.GetFileNameWithoutExtension(path);

            // пытаемся загрузить словарь ресурсов, находящийся в файле
            ResourceDictionary containedResource;
            try
            {
                using (XmlReader reader = XmlReader.Create(path))
                    containedResource = XamlReader.Load(reader) as ResourceDictionary;
            }
            catch (XamlParseException)
            {
                containedResource = null;
            }

            if (containedResource != null && // словарь удалось хоть как-то загрузить
                containedResource.Contains(Skin.KEY_SKIN_DICTIONARY_INDICATE_RESOURCE) && // корректности ради, проверяется наличие ключа, который указывает скину, что он есть скином
                containedResource[Skin.KEY_SKIN_DICTIONARY_INDICATE_RESOURCE].ToString() == Skin.SKIN_DICTIONARY_INDICATE_RESOURCE_VALUE) // а также то, что этот ключ содержит верное значение
            {
                // создаём скин
                skin = new Skin(name, path, containedResource);
            }
            else
            {
                // иначе скин создать нельзя
                skin = null;
            }

            // сообщаем, сузался он создаться или нет
            return skin != null;
        }

        // отображается название скина
        public override string ToString()
        {
            return Name;
        }
    }
}
