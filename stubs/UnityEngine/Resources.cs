// Stand-in for the Unity engine: Resources and AssetBundle. No art ships here: a prefab loads as a blank placeholder
// holding the component its name names (a variant's name, the component's with the variant's words in it; else the
// component the host describes for its path; a prefab of unknown content holds, blank, whatever component is asked of
// it), and other assets (textures, sprites, clips) load as blank objects of their type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        static Dictionary<string, Type> s_ComponentTypes;

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var key = path + "|" + systemTypeInstance.FullName;
            if (s_Loaded.TryGetValue(key, out var o) && o != null) return o;
            return s_Loaded[key] = Placeholder(path, systemTypeInstance);
        }
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { m_Asset = Load(path, type), m_IsDone = true };
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { m_IsDone = true };

        static Type ComponentTypeNamed(string name)
        {
            if (s_ComponentTypes == null)
            {
                s_ComponentTypes = new Dictionary<string, Type>();
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    foreach (var t in types)
                        if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition && !s_ComponentTypes.ContainsKey(t.Name))
                            s_ComponentTypes[t.Name] = t;
                }
            }
            if (s_ComponentTypes.TryGetValue(name, out var type)) return type;

            // A variant prefab (LaunchScreenTransitionView, ShowSetViewWorldTour) holds the component its name gives with
            // the variant's words taken out: one run of capitalised words removed, the longest name found.
            var words = Regex.Split(name, "(?=[A-Z])").Where(w => w != "").ToArray();
            for (int length = 1; length < words.Length && type == null; length++)
                for (int start = 0; start + length <= words.Length && type == null; start++)
                    s_ComponentTypes.TryGetValue(string.Concat(words.Take(start).Concat(words.Skip(start + length))), out type);
            return type;
        }

        // A blank asset for the path: for prefabs a GameObject holding the component named by the path's last part.
        internal static Object Placeholder(string path, Type type)
        {
            var name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name, false);
                bool asksComponent = typeof(Component).IsAssignableFrom(type);
                var componentType = asksComponent && !type.IsAbstract && type != typeof(Transform) ? type :
                    StandIn.Engine.Prefabs.TryGetValue(path, out var described) ? described : ComponentTypeNamed(name);
                if (componentType != null && componentType != typeof(Transform))
                {
                    var c = go.AddComponentPassive(componentType);
                    FillPlaceholder(c, new HashSet<Type> { componentType }, 0);
                    if (StandIn.Engine.PrefabContents.TryGetValue(componentType, out var contents)) contents(c);
                }
                else if (StandIn.Engine.PrefabsNamed.TryGetValue(name, out var named)) named(go);
                else go.m_Blank = !asksComponent;
                if (asksComponent) return go.GetComponent(type);
                return go;
            }
            if (type.IsAbstract) return null;
            var asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        // Serialized fields of object types hold fresh blank objects of the declared types; collections are empty, as
        // a deserialized prefab's would be.
        internal static void FillPlaceholder(Component c, HashSet<Type> path, int depth)
        {
            foreach (var f in Cloner.SerializedFields(c.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Object).Assembly || f.GetValue(c) != null) continue;
                var ft = f.FieldType;
                if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                {
                    var ct = ft.IsAbstract ? BlankSubclass(ft) : ft;
                    if (ct == null || depth > 6 || path.Contains(ct)) continue;
                    var child = new GameObject(f.Name, false);
                    // A field named as a prefab (Unity's naming) refers to an asset of its own, not to a part of this one; as
                    // a bare object or transform, its content is unknown.
                    if (!f.Name.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase))
                    {
                        child.transform.m_Parent = c.transform;
                        c.transform.m_Children.Add(child.transform);
                    }
                    else child.m_Blank = ct == typeof(GameObject) || ct == typeof(Transform);
                    if (ft == typeof(GameObject)) { f.SetValue(c, child); continue; }
                    var value = ct == typeof(Transform) ? child.transform : child.AddComponentPassive(ct);
                    // Blank art: a renderer draws with a blank material.
                    if (value is Renderer renderer) renderer.sharedMaterial = new Material((Shader)null) { name = f.Name };
                    f.SetValue(c, value);
                    if (value is Transform) continue;
                    path.Add(ct);
                    FillPlaceholder(value, path, depth + 1);
                    path.Remove(ct);
                }
                else if (typeof(Object).IsAssignableFrom(ft))
                {
                    if (ft.IsAbstract) continue;
                    var asset = typeof(ScriptableObject).IsAssignableFrom(ft) ? ScriptableObject.CreateInstance(ft) : (Object)Activator.CreateInstance(ft, true);
                    asset.name = f.Name;
                    // A font draws its glyphs with its atlas's material, here a blank one.
                    if (asset is Font font) font.material = new Material((Shader)null) { name = f.Name };
                    f.SetValue(c, asset);
                }
                else f.SetValue(c, Cloner.EmptyValue(ft));
            }
        }

        static readonly Dictionary<Type, Type> s_Blanks = new Dictionary<Type, Type>();
        static ModuleBuilder s_BlankModule;

        // A field of an abstract component type holds, in a placeholder, a blank component of that type: a subclass made
        // here whose abstract members do nothing and return default values. Null where the type cannot be subclassed.
        static Type BlankSubclass(Type type)
        {
            if (s_Blanks.TryGetValue(type, out var blank)) return blank;
            try
            {
                if (s_BlankModule == null)
                    s_BlankModule = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("PlaceholderBlanks"), AssemblyBuilderAccess.Run).DefineDynamicModule("PlaceholderBlanks");
                var tb = s_BlankModule.DefineType("Blank" + type.Name + "_" + s_Blanks.Count, TypeAttributes.Public | TypeAttributes.Class, type);
                for (var t = type; t != null && t.IsAbstract; t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.IsAbstract))
                    {
                        var mb = tb.DefineMethod(m.Name, (m.Attributes & MethodAttributes.MemberAccessMask) | MethodAttributes.Virtual | MethodAttributes.HideBySig,
                            m.ReturnType, m.GetParameters().Select(p => p.ParameterType).ToArray());
                        var il = mb.GetILGenerator();
                        if (m.ReturnType != typeof(void)) il.Emit(OpCodes.Ldloc, il.DeclareLocal(m.ReturnType));
                        il.Emit(OpCodes.Ret);
                        tb.DefineMethodOverride(mb, m);
                    }
                blank = tb.CreateType();
            }
            catch (Exception) { blank = null; }
            return s_Blanks[type] = blank;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_Bundle;
        public AssetBundle assetBundle => m_Bundle;
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    // A bundle file read from disk; its assets load as blank placeholders named by their paths.
    public class AssetBundle : Object
    {
        string m_Path;

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError($"Unable to open archive file: {path}"); return null; }
            return new AssetBundle { m_Path = path, name = Path.GetFileName(path) };
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest { m_Bundle = LoadFromFile(path), m_IsDone = true };
        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
        public Object LoadAsset(string name, Type type) => Resources.Load(m_Path + "/" + name, type);
        public AssetBundleRequest LoadAssetAsync(string name, Type type) => new AssetBundleRequest { m_Asset = LoadAsset(name, type), m_IsDone = true };
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => LoadAssetAsync(name, typeof(T));
        public Object[] LoadAllAssets() => new Object[0];
        public void Unload(bool unloadAllLoadedObjects) => m_Destroyed = true;
    }
}
