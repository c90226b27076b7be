using System;
using System.IO;
using System.Text.RegularExpressions;
using VelraVel.Common.Runtime.Attributes;
using UnityEngine;

namespace VelraVel.Common.Runtime.Utils
{
    /// <summary>
    /// One shared asset per type, loaded once and kept in a static field.
    /// </summary>
    public abstract class DefaultResource<T> : BaseDefaultResource where T : BaseDefaultResource
    {
        private static T _instance;

        /// <summary>
        /// Lazy loads or create a new instance of the DefaultResource.
        /// </summary>
        /// <exception cref="ArgumentNullException">If Couldn't load asset of type {typeof(T).Name} at path {Path.Combine(normalizedPath, typeof(T).Name)}</exception>
        public static T Instance
        {
            get
            {
                // Every read tries to load until an asset is found; with no attribute a missing
                // asset returns null rather than throwing.
                LoadAsset();

                return _instance;
            }
        }

        /// <summary>
        /// Loads the instance based on load path
        /// </summary>
        /// <exception cref="ArgumentNullException">If the asset failed to load</exception>
        private static void LoadAsset()
        {
            //Early return if already instantiated
            if (_instance != null)
            {
                // A loaded asset is never reloaded for the rest of the session.
                return;
            }

            // With no attribute, or when saving in the script folder, the asset is loaded by type
            // name from any Resources root.
            DefaultResourceAttribute resourceAttribute =
                Attribute.GetCustomAttribute(typeof(T),
                    typeof(DefaultResourceAttribute)) as DefaultResourceAttribute;

            //Check if the type isn't on the attribute
            if (resourceAttribute == null || resourceAttribute.SaveInScriptFolder)
            {
                //Load it
                _instance = Resources.Load<T>(typeof(T).Name);
            }
            //Otherwise try to load based on the attribute
            else if (!String.IsNullOrEmpty(resourceAttribute.SavePath))
            {
                //Normalize the path, trim anything that matches, i.e. "Assets/Resources/{any folder(s) starting after resources till last char}"
                //Match /Assets/folders (any name without a slash) all starting up to last char, but matches 'resources' - since it's ignore case
                string normalizedPath = Regex.Replace(resourceAttribute.SavePath, @"([^\/]+\/)+resources\/?", string.Empty,
                    RegexOptions.IgnoreCase);

                // When the save path ends at a Resources folder the stripped path is empty, so the
                // load falls back to the type name alone and throws if nothing is found.
                if (String.IsNullOrEmpty(normalizedPath))
                {
                    _instance = Resources.Load<T>(typeof(T).Name);

                    if (_instance == null)
                    {
                        // A failed load throws instead of returning null when a save path is
                        // given.
                        throw new ArgumentNullException(
                            $"Couldn't load asset of type {typeof(T).Name} at path '{typeof(T).Name}'");
                    }
                }
                else
                {
                    //Load it based on the path, we do this to avoid path manipulation
                    _instance = Resources.Load<T>(Path.Combine(normalizedPath, typeof(T).Name).Replace('\\', '/'));

                    // The folder left after stripping is combined with the type name; with
                    // "Assets/Resources/Config" this loads "Config/TypeName".
                    if (_instance == null)
                    {
                        throw new ArgumentNullException(
                            $"Couldn't load asset of type {typeof(T).Name} at path '{Path.Combine(normalizedPath, typeof(T).Name).Replace('\\', '/')}'");
                    }
                }
            }
        }
    }
}
