// 播放器：代替 Unity 宿主的部分，且只做这些：按场景表搭出场景（组件挂在对象上，每个序列化字段填上同类型的空白对象），
// 走帧，从标准输入读命令：frames N、click PATH [X Y]、drag FROM TO、drag FROM X Y、type PATH TEXT、key NAME、scene、show，打印画面上变化的内容。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    /// <summary>检视面板上连到按钮 onClick 的方法（持久调用）：随对象被 Instantiate 复制，目标在复制的层级里时指向复制品，如 Unity。</summary>
    public class ClickWire : MonoBehaviour
    {
        /// <summary>
        /// Component whose method is called. Build and BuildPrefab assign it after AddComponent
        /// returns; this works because the listeners below read Target, Method and Argument only
        /// when the event fires.
        /// </summary>
        public Component Target;
        /// <summary>
        /// Method name, looked up by reflection on every event among public and non-public instance
        /// methods of Target's runtime type.
        /// </summary>
        public string Method;
        /// <summary>
        /// Only the button path uses this. Null means the method takes no parameter; otherwise the
        /// text is converted to the single parameter's type at click time.
        /// </summary>
        public string Argument;

        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Picks one event source in a fixed order: Toggle first, then Dropdown, then Button. So an
        /// object carrying both a Toggle and a Button is wired through the Toggle only. Build adds
        /// a Button when none of the three is present, before adding the wire.
        /// </summary>
        private void Awake()
        {
            // 开关、下拉框连的是 onValueChanged（动态参数），按钮连的是 onClick（可带一个固定参数）
            var toggle = GetComponent<Toggle>();
            var dropdown = GetComponent<Dropdown>();
            if (toggle != null)
                toggle.onValueChanged.AddListener(on =>   // 带一个 bool 的方法（动态参数），或不带参数的方法
                {
                    // A Toggle prefers an overload taking bool, which receives the new isOn value.
                    // Without one, the parameterless overload is called and the state is dropped.
                    var m = Target.GetType().GetMethod(Method, Any, null, new[] { typeof(bool) }, null);
                    if (m != null) m.Invoke(Target, new object[] { on }); else Target.GetType().GetMethod(Method, Any, null, Type.EmptyTypes, null).Invoke(Target, null);
                });
            else if (dropdown != null)
                dropdown.onValueChanged.AddListener(i => Target.GetType().GetMethod(Method, Any, null, new[] { typeof(int) }, null).Invoke(Target, new object[] { i }));
            else
                GetComponent<Button>().onClick.AddPersistentListener(() =>
                {
                    // Takes the first method with that name whose parameter count is 0 when
                    // Argument is null, and 1 otherwise. Overloads with the same count are chosen
                    // by GetMethods order.
                    var m = Target.GetType().GetMethods(Any).First(x => x.Name == Method && x.GetParameters().Length == (Argument == null ? 0 : 1));
                    var pt = Argument == null ? null : m.GetParameters()[0].ParameterType;
                    // Enum parameters parse Argument by member name. Others go through
                    // Convert.ChangeType with the invariant culture, so "1.5" becomes 1.5f for a
                    // float parameter whatever the machine locale.
                    m.Invoke(Target, Argument == null ? null : new[] { pt.IsEnum ? Enum.Parse(pt, Argument) : Convert.ChangeType(Argument, pt, System.Globalization.CultureInfo.InvariantCulture) });
                });
        }
    }

    public static class Host
    {
        /// <summary>
        /// The game's own assembly, found through Constants. It separates game components from
        /// engine ones everywhere below: the own and engine lists, how far Fill climbs base types,
        /// which components prefabs fill, and which script names Screen prints.
        /// </summary>
        private static readonly Assembly app = typeof(Constants).Assembly;
        /// <summary>
        /// Element count for object arrays and lists when the scene table names no numbered
        /// children, and the length of every filled List&lt;Color&gt;.
        /// </summary>
        private const int ArrayLength = 6;

        /// <summary>登记场景表，让 LoadScene 经它搭建场景。</summary>
        public static void Install()
        {
            // Load calls this before each LoadScene, so these hooks are set before any scene or
            // prefab is built.
            SceneManager.BuildScenes = Scenes.Build.ToList();
            SceneManager.SceneBuilder = Build;
            Resources.PrefabBuilder = BuildPrefab;
        }

        /// <summary>预制体：Resources 替身按布局文件（Resources 下 路径.prefab）搭好子对象后，填上各组件的序列化字段；
        /// 布局文件里 "字段=[]" 一行表示该字段在预制体里是空的（列表运行时才加项，引用由代码创建），不填；
        /// "子/路径=类名.方法" 一行是按钮在预制体里连到的方法（同场景表的 Clicks）。</summary>
        private static void BuildPrefab(string path, GameObject root)
        {
            // Looks in Resources.Folder first, then Resources.BuiltFolder. With no layout file,
            // lines is empty and only the blank filling below happens.
            var file = new[] { Resources.Folder, Resources.BuiltFolder }.Select(d => System.IO.Path.Combine(d, path + ".prefab")).FirstOrDefault(System.IO.File.Exists);
            // Game-assembly components anywhere under the prefab root, inactive ones included.
            var own = root.GetComponentsInChildren<Component>(true).Where(c => c.GetType().Assembly == app).ToList();
            var lines = file == null ? new string[0] : System.IO.File.ReadAllLines(file).Select(l => l.Trim()).ToArray();
            // A line "slots=[]" yields the field name "slots".
            var empty = lines.Where(l => l.EndsWith("=[]")).Select(l => l.Substring(0, l.Length - 3)).ToList();
            // Every own component that has a field with a listed name gets that (component, field)
            // pair marked in kept, so Fill leaves it empty. kept is not cleared here, so these
            // marks stay until the next scene Build clears the set.
            foreach (var c in own)
                foreach (var f in empty.Select(n => c.GetType().GetField(n, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => f != null))
                    kept.Add((c, f));
            // Filled with a new SceneDef rather than any scene's table, so the current scene's
            // aliases and entries do not apply inside prefabs.
            foreach (var c in own.ToList()) Fill(c, own, new SceneDef(), 0);
            // Only "left=right" lines whose right side has exactly one dot are click wires. For
            // example "Panel/Ok=Menu.Close" qualifies, while "slots=[]" is skipped because "[]"
            // has no dot.
            foreach (var p in lines.Select(l => l.Split('=')).Where(p => p.Length == 2 && p[1].Split('.').Length == 2))
            {
                var call = p[1].Split('.');
                // The handler is the first own component whose simple type name matches. A missing
                // handler or child path skips the line silently.
                var handler = own.FirstOrDefault(c => c.GetType().Name == call[0]);
                var t = root.transform.Find(p[0]);
                if (handler == null || t == null) continue;
                // No Argument is set, so the wired method must take no parameter. The wire uses
                // whatever Button, Toggle or Dropdown the prefab already gives that child.
                var wire = t.gameObject.AddComponent<ClickWire>();
                wire.Target = handler;
                wire.Method = call[1];
            }
        }

        /// <summary>载入场景并走一帧（Start 在这一帧里调用）。</summary>
        public static void Load(string scene)
        {
            Install();
            SceneManager.LoadScene(scene);
            // One frame after loading, so that Start runs before the caller looks at the scene.
            FrameLoop.Step();
        }

        /// <summary>
        /// Tries a full type name in the game assembly, then in the engine assembly. It then falls
        /// back to the first Component type with that simple name in either, so "Text" resolves.
        /// Null means unknown, and every caller skips the entry.
        /// </summary>
        public static Type Resolve(string name) =>
            app.GetType(name) ?? typeof(GameObject).Assembly.GetType(name)
            ?? app.GetTypes().Concat(typeof(GameObject).Assembly.GetTypes()).FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));

        /// <summary>
        /// Builds in a fixed order: Canvas, Roots and Controller components, then Children, Fields,
        /// engine property links, Fill, and Clicks. Fields and Clicks address objects that Children
        /// created. Fill must come after Fields so that fields given values there are already
        /// marked in kept.
        /// </summary>
        private static void Build(string scene)
        {
            // A scene name missing from the table builds nothing at all, not even the Canvas or
            // EventSystem.
            if (!Scenes.Table.TryGetValue(scene, out var def)) return;
            var own = new List<Component>();
            var engine = new List<Component>();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            // One EventSystem object per built scene, alongside the single Canvas that all Canvas
            // entries share.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            // Entries are "Type" or "Type:page". Each gets its own object named after the type
            // under Canvas. A page starts inactive, so its Awake and Start wait until it is shown.
            foreach (var entry in def.Canvas)
            {
                var parts = entry.Split(':');
                var type = Resolve(parts[0]);
                if (type == null) continue;
                var go = new GameObject(type.Name);
                go.transform.SetParent(canvas.transform, false);
                own.Add(go.AddComponent(type));
                if (parts.Length > 1 && parts[1] == "page") go.SetActive(false);
            }
            // Entries are "Type" or "Type=Name". Each becomes a separate root object with its own
            // Canvas.
            foreach (var entry in def.Roots)
            {
                var name = entry.Split('=');
                var type = Resolve(name[0]);
                if (type == null) continue;
                var go = new GameObject(name.Length > 1 ? name[1] : type.Name);
                go.AddComponent<Canvas>();
                own.Add(go.AddComponent(type));
            }
            // All Controller types share one object, named by Constants.objGameController.
            var controller = new GameObject(Constants.objGameController);
            foreach (var name in def.Controller)
            {
                var type = Resolve(name);
                if (type != null) own.Add(controller.AddComponent(type));
            }
            // Entries look like "Canvas/Menu/Play=Button,Image!". The path is walked from Canvas
            // or from an own component, and missing segments are created. The listed types are
            // added to the last object, and a trailing "!" deactivates it.
            foreach (var entry in def.Children)
            {
                var inactive = entry.EndsWith("!");
                var parts = entry.TrimEnd('!').Split('=');
                var path = parts[0].Split('/');
                // The owner is the first own component whose simple type name equals the first
                // segment, so earlier entries can create owners used by later ones.
                var owner = path[0] == "Canvas" ? canvas : own.FirstOrDefault(c => c.GetType().Name == path[0])?.gameObject;
                if (owner == null) continue;
                var t = owner.transform;
                // Each segment is found as a direct child first. Otherwise Child searches deeper
                // or creates it, so a name already placed deeper in the tree is reused instead of
                // duplicated.
                foreach (var name in path.Skip(1)) t = t.Find(name) ?? Child(t.GetComponent<Transform>(), name).transform;
                if (parts.Length > 1)
                    foreach (var type in parts[1].Split(',').Select(Resolve).Where(x => x != null))
                    {
                        var added = t.gameObject.AddComponent(type);
                        // Game components join own, so later paths, Fields and Fill can reach
                        // them. Engine components are kept for the property linking after Fields.
                        if (type.Assembly == app) own.Add(added);
                        else engine.Add(added);
                    }
                // Deactivated only after its components are added.
                if (inactive) t.gameObject.SetActive(false);
            }
            // Starts this scene's record of fields set by the table, dropping marks left by
            // earlier prefabs.
            kept.Clear();
            // Entries are "Path.field=value", split at the first '=' only, so values may contain
            // '='. "Canvas/Title.text=Hello" targets Canvas/Title and the member text.
            foreach (var entry in def.Fields)
            {
                var parts = entry.Split(new[] { '=' }, 2);
                var dot = parts[0].LastIndexOf('.');
                var target = PathIn(parts[0].Substring(0, dot), canvas, own);
                var field = parts[0].Substring(dot + 1);
                // "tag" sets the GameObject's tag rather than a component member.
                if (field == "tag" && target != null) { target.gameObject.tag = parts[1]; continue; }
                const BindingFlags fieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                // The first component on the target that declares a field of that name, public or
                // not. When no component has one, the entry is treated as a writable property
                // instead.
                var comp = target?.GetComponents<Component>().FirstOrDefault(x => x.GetType().GetField(field, fieldFlags) != null);
                if (comp == null)
                {
                    // 组件的属性（如 Text.text、AudioSource.clip）
                    var pc = target?.GetComponents<Component>().FirstOrDefault(x => x.GetType().GetProperty(field)?.CanWrite == true);
                    var pi = pc?.GetType().GetProperty(field);
                    var nums = parts[1].Split(',');   // Vector2 写作 x,y（如 RectTransform.sizeDelta=1200,700）
                    // Property values take four forms. "@path" gives that object's component of
                    // the property type. Any Unity object type gets Resources.Placeholder named by
                    // the value. Vector2 takes "x,y", so "1200,700" gives (1200, 700). Everything
                    // else goes through invariant-culture ChangeType.
                    pi?.SetValue(pc, parts[1].StartsWith("@") ? PathIn(parts[1].Substring(1), canvas, own).GetComponent(pi.PropertyType)   // 场景里的对象（如 Toggle.group）
                        : typeof(UnityEngine.Object).IsAssignableFrom(pi.PropertyType) ? Resources.Placeholder(parts[1], pi.PropertyType)
                        : pi.PropertyType == typeof(Vector2) ? new Vector2(float.Parse(nums[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(nums[1], System.Globalization.CultureInfo.InvariantCulture))
                        : Convert.ChangeType(parts[1], pi.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
                    continue;
                }
                var f = comp.GetType().GetField(field, fieldFlags);
                // Marked before the value is written, so Fill never overwrites it, including
                // fields set to "null".
                kept.Add((comp, f));
                // "null" leaves a reference empty but gives arrays and lists an empty instance,
                // which code can add to later.
                if (parts[1] == "null") { f.SetValue(comp, Empty(f.FieldType)); continue; }
                if (f.FieldType.IsArray || (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    // 列表：逗号分开的 @路径
                    var et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
                    // Items are comma-separated paths with an optional '@'. GameObject elements
                    // take the object, Transform types take the transform, and others take
                    // GetComponent. A path that does not resolve yields a null element, not a
                    // shorter list.
                    var items = parts[1].Split(',').Select(x => PathIn(x.Trim().TrimStart('@'), canvas, own)).Select(x => et == typeof(GameObject) ? (object)x?.gameObject : typeof(Transform).IsAssignableFrom(et) ? x : (object)x?.GetComponent(et)).ToList();
                    IList coll = f.FieldType.IsArray ? (IList)Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(f.FieldType);
                    for (int i = 0; i < items.Count; i++) { if (f.FieldType.IsArray) coll[i] = items[i]; else coll.Add(items[i]); }
                    f.SetValue(comp, coll);
                    continue;
                }
                // Enum fields are parsed by member name, for example "Hard".
                if (f.FieldType.IsEnum) { f.SetValue(comp, Enum.Parse(f.FieldType, parts[1])); continue; }
                // Values without '@' are converted to the field type, so "3" gives int 3. Values
                // with '@' give an object that is converted by field type below.
                var value = parts[1].StartsWith("@") ? PathIn(parts[1].Substring(1), canvas, own) : null;
                if (value == null) f.SetValue(comp, Convert.ChangeType(parts[1], f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                else if (f.FieldType == typeof(GameObject)) f.SetValue(comp, value.gameObject);
                else if (typeof(Transform).IsAssignableFrom(f.FieldType)) f.SetValue(comp, value);
                else f.SetValue(comp, value.GetComponent(f.FieldType));
            }
            // 引擎组件在检视面板里连的对象（如 ScrollRect.verticalScrollbar）：场景表里与属性同名的子对象
            foreach (var c in engine)
                foreach (var p in c.GetType().GetProperties().Where(p => p.CanWrite && IsUnityObject(p.PropertyType) && p.GetIndexParameters().Length == 0))
                {
                    // For every writable, non-indexed Unity-object property of an engine
                    // component, a direct child named exactly like the property, such as
                    // "verticalScrollbar", is linked in. This happens only while the property is
                    // still empty.
                    var child = c.transform.Find(p.Name);
                    if (child == null || !IsEmpty(p.GetValue(c))) continue;
                    p.SetValue(c, p.PropertyType == typeof(GameObject) ? child.gameObject : (object)child.GetComponent(p.PropertyType));
                }
            // Every remaining empty serialized reference on the game components gets a scene
            // object or a blank.
            foreach (var c in own) Fill(c, own, def, 0);
            // Entries are "Owner/path=Class.Method", "Class.Method(arg)", "show:Owner/path" or
            // "hide:Owner/path". The left side is split at its first '/' only.
            foreach (var entry in def.Clicks)
            {
                var parts = entry.Split('=');
                var path = parts[0].Split(new[] { '/' }, 2);
                var owner = path[0] == "Canvas" ? canvas.GetComponent<Canvas>() : own.FirstOrDefault(c => c.GetType().Name == path[0]);
                // The clicked object is the owner itself, a Find match, or one found deeper or
                // created by Child.
                var t = owner == null ? null : path.Length == 1 ? owner.transform : owner.transform.Find(path[1]) ?? Child(owner, path[1]).transform;
                if (t == null) continue;
                if (parts[1].StartsWith("show:") || parts[1].StartsWith("hide:"))
                {
                    // 检视面板上连的 GameObject.SetActive(true/false)
                    var tp = parts[1].Substring(5).Split(new[] { '/' }, 2);
                    var to = own.FirstOrDefault(c => c.GetType().Name == tp[0]);
                    var shown = to == null ? null : tp.Length == 1 ? to.transform : to.transform.Find(tp[1]);
                    if (shown == null) continue;
                    var b = t.GetComponent<Button>() ?? t.gameObject.AddComponent<Button>();
                    var on = parts[1].StartsWith("show:");
                    // on and shown are captured per entry, so each listener toggles only its own
                    // object.
                    b.onClick.AddPersistentListener(() => shown.gameObject.SetActive(on));
                    continue;
                }
                // "类名.方法" 或 "类名.方法(参数)"：检视面板里的调用可带一个固定参数
                var call = parts[1].TrimEnd(')').Split('(');
                var target = call[0].Split('.');
                var handler = own.FirstOrDefault(c => c.GetType().Name == target[0]);
                if (handler == null) continue;
                // 同类的控制器有几个时，连到按钮自己或它上层的那个
                for (var p = t; p != null; p = p.parent)
                    if (p.GetComponent(handler.GetType()) != null) { handler = p.GetComponent(handler.GetType()); break; }
                // Guarantees an event source before ClickWire.Awake looks for one.
                if (t.GetComponent<Toggle>() == null && t.GetComponent<Dropdown>() == null && t.GetComponent<Button>() == null) t.gameObject.AddComponent<Button>();
                var wire = t.gameObject.AddComponent<ClickWire>();
                wire.Target = handler;
                wire.Method = target[1];
                wire.Argument = call.Length > 1 ? call[1] : null;
            }
        }

        /// <summary>场景表 Fields 里给了值的字段（含 "null"：场景里空着、由代码自己创建或往里加的），不再填空白对象。</summary>
        private static readonly HashSet<(Component, FieldInfo)> kept = new HashSet<(Component, FieldInfo)>();

        /// <summary>"null"：对象引用为空，列表、数组为空表。</summary>
        private static object Empty(Type type) =>
            type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(type) : null;

        /// <summary>Children 写法的路径（"Canvas/..." 或 "控制器类名/..."）所指的对象。</summary>
        private static Transform PathIn(string path, GameObject canvas, List<Component> own)
        {
            // Resolves only and never creates anything. It returns null when the owner or the
            // remaining path is not found.
            var parts = path.Split('/');
            var owner = parts[0] == "Canvas" ? canvas : own.FirstOrDefault(c => c.GetType().Name == parts[0])?.gameObject;
            if (owner == null) return null;
            return parts.Length == 1 ? owner.transform : owner.transform.Find(string.Join("/", parts.Skip(1)));
        }

        /// <summary>把组件的每个空的序列化字段填上：场景自己的控制器，否则同类型的空白对象。</summary>
        private static void Fill(Component c, List<Component> own, SceneDef def, int depth)
        {
            // Climbs from the runtime type through its base types while they belong to the game
            // assembly. DeclaredOnly visits each field once, at the class that declares it.
            for (var t = c.GetType(); t != null && t.Assembly == app; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Skips fields Unity would not serialize, fields already holding something
                    // (empty arrays and lists count as empty), and fields the table or a prefab
                    // marked in kept.
                    if (!FrameLoop.IsSerialized(f) || !IsEmpty(f.GetValue(c)) || kept.Contains((c, f))) continue;
                    var ft = f.FieldType;
                    if (ft.IsArray && ft.GetArrayRank() > 1) continue;   // Unity 不序列化多维数组
                    if (ft.IsArray && IsUnityObject(ft.GetElementType()))
                    {
                        // If the subtree has children "star0", "star1" and "star2", the array gets
                        // 3 elements. Blank then reuses those children by name instead of creating
                        // new ones.
                        var n = Length(c, f.Name);
                        var arr = Array.CreateInstance(ft.GetElementType(), n);
                        for (int i = 0; i < n; i++) arr.SetValue(Blank(ft.GetElementType(), f.Name + i, c, own, def, depth), i);
                        f.SetValue(c, arr);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsUnityObject(ft.GetGenericArguments()[0]))
                    {
                        var list = (IList)Activator.CreateInstance(ft);
                        for (int i = 0, n = Length(c, f.Name); i < n; i++) list.Add(Blank(ft.GetGenericArguments()[0], f.Name + i, c, own, def, depth));
                        f.SetValue(c, list);
                    }
                    else if (IsUnityObject(ft)) f.SetValue(c, Find(f.Name, ft, own, def, c) ?? Blank(ft, def.Alias.TryGetValue(f.Name, out var named) ? named : f.Name, c, own, def, depth));
                    else if (ft == typeof(List<Color>)) f.SetValue(c, Enumerable.Repeat(Color.white, ArrayLength).ToList());
                }
        }

        /// <summary>列表的长度：场景表里写了 字段名0、字段名1… 这些子对象时是它们的个数，否则 ArrayLength。</summary>
        private static int Length(Component c, string field)
        {
            // Names across the whole subtree, inactive objects included.
            var names = new HashSet<string>(c.GetComponentsInChildren<Transform>(true).Select(t => t.name));
            int n = 0;
            while (names.Contains(field + n)) n++;
            return n > 0 ? n : ArrayLength;
        }

        /// <summary>
        /// A destroyed Unity object compares equal to null through its overloaded ==, so it counts
        /// as empty and is refilled.
        /// </summary>
        private static bool IsEmpty(object v) => v == null || (v is UnityEngine.Object o && o == null) || (v is Array a && a.Length == 0) || (v is IList l && l.Count == 0);
        private static bool IsUnityObject(Type t) => typeof(UnityEngine.Object).IsAssignableFrom(t);

        private static UnityEngine.Object Find(string field, Type type, List<Component> own, SceneDef def, Component owner)
        {
            // For GameObject fields the name is matched to an own component type, ignoring case,
            // so a field "gameController" takes the object of a GameController component.
            var cls = def.Alias.TryGetValue(field, out var a) ? a : field;
            if (type == typeof(GameObject))
                return own.FirstOrDefault(c => string.Equals(c.GetType().Name, cls, StringComparison.OrdinalIgnoreCase))?.gameObject;
            // 同类组件有几个时，先取挂在字段主人之下的那个（如结果列表每一项自己的星星组）
            return own.Where(c => type.IsInstanceOfType(c) && (type != typeof(Transform) && type != typeof(RectTransform)))
                .OrderBy(c => c.transform.IsChildOf(owner.transform) && c != owner ? 0 : 1).FirstOrDefault();
        }

        private static UnityEngine.Object Blank(Type type, string name, Component owner, List<Component> own, SceneDef def, int depth)
        {
            // Alias swap, for example a field whose object is a child named "Text".
            if (def.Alias.TryGetValue(name, out var alias)) name = alias;   // 字段的对象在场景里另有名字（如 wordText 是子对象 "Text"）
            if (type == typeof(GameObject)) return Child(owner, name);
            if (typeof(Transform).IsAssignableFrom(type)) return Child(owner, name).transform;
            if (typeof(Component).IsAssignableFrom(type))
            {
                // Abstract component types cannot be added, so the field stays empty.
                if (type.IsAbstract) return null;
                // 检视面板里按钮字段连的是已有的按钮：场景里没有这个名字的对象时，是主人自己的那个（如列表项的 button）
                var self = type == typeof(Button) && owner.GetComponentsInChildren<Transform>(true).All(t => t.name != name) ? owner.GetComponent<Button>() : null;
                if (self != null) return self;
                var go = Child(owner, name);
                var c = go.GetComponent(type) ?? go.AddComponent(type);
                // A blank game component is filled in turn, but only to depth 3. This ends chains
                // of types that refer to each other.
                if (type.Assembly == app && depth < 3) Fill(c, own, def, depth + 1);
                return c;
            }
            // Non-component assets, such as sprites, come from Resources.Placeholder under the
            // field's name.
            return Resources.Placeholder(name, type);
        }

        /// <summary>同名的子对象（任意层）已在场景表里时用它，否则新建一个。</summary>
        private static GameObject Child(Component owner, string name)
        {
            // A direct child first, then any descendant including inactive ones, but never the
            // owner itself.
            var found = owner.transform.Find(name) ?? owner.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == name && t != owner.transform);
            if (found != null) return found.gameObject;
            var go = new GameObject(name);
            // Parented with worldPositionStays false, so the new object keeps its local position
            // under the owner.
            go.transform.SetParent(owner.transform, false);
            return go;
        }

        // ---------- 画面 ----------
        public static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

        public static GameObject FindPath(string path)
        {
            // Scene roots plus the roots of every transform, inactive ones included, so objects
            // outside the active scene's root list can also be addressed.
            foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects().Concat(UnityEngine.Object.FindObjectsOfType<Transform>(true).Select(t => t.root.gameObject)).Distinct())
            {
                if (root.name == path) return root;
                if (path.StartsWith(root.name + "/"))
                {
                    // Plain Find first. Nth handles "#N" segments when Find fails.
                    var t = root.transform.Find(path.Substring(root.name.Length + 1)) ?? Nth(root.transform, path.Substring(root.name.Length + 1));
                    // 同名的几个对象里，先取显示着的那个
                    if (t != null && !t.gameObject.activeInHierarchy)
                        t = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(x => x.root == root.transform && Path(x) == path) ?? t;
                    if (t != null) return t.gameObject;
                }
            }
            return null;
        }

        /// <summary>同名的子对象有几个时，"名字#N" 指其中第 N 个（从 1 数），如 CoreEngine/imageGroupCtrl/egg#2。</summary>
        private static Transform Nth(Transform t, string path)
        {
            foreach (var part in path.Split('/'))
            {
                var i = part.LastIndexOf('#');
                // i > 0 keeps the name non-empty. "egg#2" picks the second direct child named egg;
                // a non-numeric suffix falls back to Find.
                if (i > 0 && int.TryParse(part.Substring(i + 1), out var n))
                    t = t.Cast<Transform>().Where(c => c.name == part.Substring(0, i)).ElementAtOrDefault(n - 1);
                else
                    t = t.Find(part);
                if (t == null) return null;
            }
            return t;
        }

        /// <summary>画面上显示的内容：每个显示中的、有内容的对象一行。</summary>
        public static List<string> Screen()
        {
            var lines = new List<string>();
            // Without includeInactive, only active transforms are gathered, so hidden subtrees
            // never show.
            var roots = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.root).Distinct().ToList();
            foreach (var root in roots)
                foreach (var g in root.GetComponentsInChildren<Transform>().Select(t => t.gameObject))
                {
                    var parts = new List<string>();
                    // Game scripts are listed by type name, which makes controllers visible even
                    // on objects with no text.
                    var mine = g.GetComponents<MonoBehaviour>().Where(m => m.GetType().Assembly == app).Select(m => m.GetType().Name).ToList();
                    if (mine.Count > 0) parts.Add("(" + string.Join(", ", mine) + ")");
                    var input = g.GetComponent<InputField>();
                    if (input != null) parts.Add("input=\"" + input.text + "\"" + (input.interactable ? "" : " disabled"));
                    var text = g.GetComponent<Text>();
                    // Text on an object that has an InputField is skipped, since the input entry
                    // already shows the field's text.
                    if (text != null && text.text.Length > 0 && input == null) parts.Add("text=\"" + text.text + "\"");
                    var tmp = g.GetComponent<TMPro.TMP_Text>();
                    if (tmp != null && !string.IsNullOrEmpty(tmp.text)) parts.Add("text=\"" + tmp.text + "\"");
                    var button = g.GetComponent<Button>();
                    if (button != null) parts.Add("[button" + (button.interactable ? "" : " disabled") + "]");
                    var toggle = g.GetComponent<Toggle>();
                    if (toggle != null) parts.Add("[toggle " + (toggle.isOn ? "on" : "off") + "]");
                    var slider = g.GetComponent<Slider>();
                    if (slider != null) parts.Add("slider=" + slider.value.ToString("0.##"));
                    var dropdown = g.GetComponent<Dropdown>();
                    // Shows the label of the selected option and is skipped when there are no
                    // options.
                    if (dropdown != null && dropdown.options.Count > 0) parts.Add("dropdown=" + dropdown.options[dropdown.value].text);
                    var image = g.GetComponent<Image>();
                    if (image != null && image.sprite != null) parts.Add("image=" + image.sprite.name);
                    var raw = g.GetComponent<RawImage>();
                    if (raw != null && raw.texture != null) parts.Add("texture=" + raw.texture.name);
                    // For example "Canvas/Menu/Play text="Play" [button]". Main compares these
                    // lines between commands.
                    if (parts.Count > 0) lines.Add(Path(g.transform) + " " + string.Join(" ", parts));
                }
            return lines;
        }

        /// <summary>点击落到的对象：如 Unity 的射线检测，对象上面（其后画出的子对象里）盖着它中心的、自己接点击的对象先接到点击。</summary>
        private static GameObject Covering(GameObject go)
        {
            // The target's world position is treated as a screen point. Active descendants that
            // have a RectTransform containing it and an enabled click handler are candidates. The
            // last one in hierarchy order, drawn on top, wins, otherwise the object itself.
            var centre = go.transform.position;
            var top = go.GetComponentsInChildren<Transform>().Where(t => t != go.transform && t is RectTransform rt
                    && t.GetComponents<MonoBehaviour>().Any(m => m is IPointerClickHandler && m.isActiveAndEnabled)
                    && RectTransformUtility.RectangleContainsScreenPoint(rt, centre)).LastOrDefault();
            return top != null ? top.gameObject : go;
        }

        /// <summary>指针当前所在对象及其上级上的组件（drag 时发进入、离开事件用）。</summary>
        private static List<MonoBehaviour> entered = new List<MonoBehaviour>();

        // ---------- 命令 ----------
        public static string Run(string line)
        {
            // At most three words, so "type PATH TEXT" keeps the spaces inside TEXT.
            var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return null;
            switch (words[0])
            {
                case "frames":
                    // Defaults to one frame. A non-numeric count throws from int.Parse.
                    FrameLoop.Step(words.Length > 1 ? int.Parse(words[1]) : 1);
                    return null;
                case "click":
                    {
                        // Drops "click " from the trimmed line, keeping the full path even if it
                        // contains spaces.
                        var arg = words.Length > 1 ? line.Trim().Substring(6).Trim() : "";
                        var go = FindPath(arg);
                        // When the whole text is not a path, it is tried as "PATH X Y", which
                        // moves the pointer and leaves PATH.
                        if (go == null && Pointer(ref arg)) go = FindPath(arg);
                        // "click PATH X"：指针点在物体本地坐标 x = X 处（如文本的第 X 个字符）
                        var at = arg.LastIndexOf(' ');
                        // "click Canvas/Label 12" puts the pointer at Label's TransformPoint(12,
                        // 0, 0).
                        if (go == null && at > 0 && float.TryParse(arg.Substring(at + 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var x)
                            && (go = FindPath(arg.Substring(0, at))) != null)
                            Input.mousePosition = go.transform.TransformPoint(new Vector3(x, 0, 0));
                        if (go == null) return "no object " + arg;
                        // Hidden objects refuse clicks and nothing is dispatched.
                        if (!go.activeInHierarchy) return "not shown: " + Path(go.transform);
                        var hit = Covering(go);
                        var data = new PointerEventData(EventSystem.current) { pointerPress = hit, position = Input.mousePosition };
                        // Sent to the hit object and then up its parents until one handles it.
                        ExecuteEvents.ExecuteHierarchy(hit, data, ExecuteEvents.pointerClickHandler);
                        // The press is recorded and then a frame runs, so scripts see the click
                        // through Input during their Update.
                        Input.Press(KeyCode.Mouse0);   // 点击时按着鼠标键，如 Unity 里它也算 Input.anyKey
                        FrameLoop.Step();
                        return null;
                    }
                case "type":
                    {
                        if (words.Length < 2) return "usage: type PATH TEXT";
                        var go = FindPath(words[1]);
                        if (go == null) return "no object " + words[1];
                        // A missing TEXT writes an empty string.
                        var value = words.Length > 2 ? words[2] : "";
                        var input = go.GetComponent<InputField>();
                        // The text is set and then onEndEdit is raised, so listeners that react to
                        // finished editing run.
                        if (input != null) { input.text = value; input.onEndEdit.Invoke(value); }
                        else if (go.GetComponent<Dropdown>() != null)
                        {
                            // Matches option text exactly; no match leaves the value unchanged.
                            var index = go.GetComponent<Dropdown>().options.FindIndex(o => o.text == value);
                            if (index < 0) return "no option " + value;
                            go.GetComponent<Dropdown>().value = index;
                        }
                        else if (go.GetComponent<Text>() != null) go.GetComponent<Text>().text = value;
                        else return "no input field at " + words[1];
                        FrameLoop.Step();
                        return null;
                    }
                case "drag":
                    {
                        // drag FROM TO：按下 FROM，拖到 TO 上松开（指针离开原先进入的对象，进入 TO 及其上级）；drag FROM X Y：拖到屏幕上的 (X, Y)，指针停在那里
                        var arg = words.Length > 1 ? line.Trim().Substring(5).Trim() : "";
                        // In the X Y form only FROM is needed and to equals from, so the TO lookup
                        // and the enter, exit, up and drop events are skipped.
                        var atPoint = Pointer(ref arg);
                        var w = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (w.Length < (atPoint ? 1 : 2)) return "usage: drag FROM TO | drag FROM X Y";
                        var from = FindPath(w[0]); var to = atPoint ? from : FindPath(w[1]);
                        if (from == null || to == null) return "no object " + (from == null ? w[0] : w[1]);
                        if (!from.activeInHierarchy) return "not shown: " + Path(from.transform);
                        // Press and drag start at FROM's world position, and both raycasts report
                        // FROM.
                        var data = new PointerEventData(EventSystem.current) { pointerPress = from, pointerDrag = from, position = from.transform.position, pressPosition = from.transform.position };
                        data.pointerCurrentRaycast = data.pointerPressRaycast = new RaycastResult { gameObject = from, screenPosition = data.position };
                        // The X Y form begins without a pointer-down.
                        if (!atPoint) ExecuteEvents.ExecuteHierarchy(from, data, ExecuteEvents.pointerDownHandler);
                        ExecuteEvents.ExecuteHierarchy(from, data, ExecuteEvents.beginDragHandler);
                        data.dragging = true;
                        data.position = atPoint ? Input.mousePosition : to.transform.position;
                        if (!atPoint)
                        {
                            // over holds every behaviour on TO and its parents. Behaviours entered
                            // by earlier drags but not in over get exit, skipping destroyed ones,
                            // and new ones get enter. entered persists across commands.
                            var over = to.GetComponentsInParent<MonoBehaviour>().ToList();
                            foreach (var m in entered.Where(m => m != null && !over.Contains(m)).OfType<IPointerExitHandler>().ToList()) m.OnPointerExit(data);
                            foreach (var m in over.Where(m => !entered.Contains(m)).OfType<IPointerEnterHandler>()) m.OnPointerEnter(data);
                            entered = over;
                        }
                        ExecuteEvents.ExecuteHierarchy(from, data, ExecuteEvents.dragHandler);
                        if (!atPoint)
                        {
                            // Before pointer-up and drop, the current raycast reports TO, so
                            // handlers see what lies under the pointer.
                            data.pointerCurrentRaycast = new RaycastResult { gameObject = to, screenPosition = data.position };
                            ExecuteEvents.ExecuteHierarchy(from, data, ExecuteEvents.pointerUpHandler);
                            ExecuteEvents.ExecuteHierarchy(to, data, ExecuteEvents.dropHandler);
                        }
                        // End-drag is always sent to FROM, then the press is recorded and a frame
                        // runs, as for click.
                        ExecuteEvents.ExecuteHierarchy(from, data, ExecuteEvents.endDragHandler);
                        Input.Press(KeyCode.Mouse0);
                        FrameLoop.Step();
                        return null;
                    }
                case "key":
                    {
                        // Key names are case-insensitive KeyCode names, so "key escape" presses
                        // Escape.
                        if (words.Length < 2 || !Enum.TryParse<KeyCode>(words[1], true, out var key)) return "unknown key";
                        Input.Press(key);
                        FrameLoop.Step();
                        return null;
                    }
                case "teacher":
                    // Drops "teacher " and passes the rest to Teacher.Run, whose reply goes back
                    // to Main.
                    return Teacher.Run(words.Length > 1 ? line.Trim().Substring(8) : "");
                case "scene":
                    // scene NAME：宿主载入一个没有代码载入的场景（Unity 里是编辑器打开它，或构建里的首个场景）
                    if (words.Length > 1) { Load(words[1]); return null; }
                    return "scene " + SceneManager.GetActiveScene().name;
                case "show":
                    // The full list is returned as one reply; Main then resets its diff baseline.
                    return string.Join("\n", Screen());
                default:
                    return "unknown command: " + words[0];
            }
        }

        /// <summary>"PATH X Y"：指针（Input.mousePosition）移到 (X, Y)，arg 留下 PATH。</summary>
        private static bool Pointer(ref string arg)
        {
            // "Canvas/Slot 100 200" moves the pointer to (100, 200, 0) and leaves arg as
            // "Canvas/Slot". With fewer than three tokens or a non-number, arg is unchanged and
            // the result is false.
            var parts = arg.Split(' ');
            if (parts.Length < 3 || !float.TryParse(parts[parts.Length - 2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var x)
                || !float.TryParse(parts[parts.Length - 1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var y)) return false;
            Input.mousePosition = new Vector3(x, y, 0);
            arg = string.Join(" ", parts.Take(parts.Length - 2));
            return true;
        }

        public static int Main(string[] args)
        {
            // Defaults to the first scene in Scenes.Build.
            var scene = args.Length > 0 ? args[0] : Scenes.Build[0];
            Load(scene);
            // A second frame after Load's, before the first full printout.
            FrameLoop.Step();
            var before = Screen();
            Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
            foreach (var l in before) Console.WriteLine(l);
            string line;
            // Stops at end of input, or once the game has asked to quit.
            while (!Application.HasQuit && (line = Console.ReadLine()) != null)
            {
                var reply = Run(line);
                Console.WriteLine("> " + line.Trim());
                // Whatever Teacher collected during the command is printed once and cleared.
                foreach (var heard in Teacher.Heard) Console.WriteLine("teacher got " + heard);
                Teacher.Heard.Clear();
                // After "show" the full screen was just printed, so the baseline is reset without
                // a diff. Other replies are still followed by the diff.
                if (reply != null) { Console.WriteLine(reply); if (line.Trim() == "show") { before = Screen(); continue; } }
                var after = Screen();
                // Except works on sets, so duplicate lines count once. Removed lines print with "-
                // " and added ones with "+ ".
                foreach (var l in before.Except(after)) Console.WriteLine("- " + l);
                foreach (var l in after.Except(before)) Console.WriteLine("+ " + l);
                before = after;
            }
            // Reported only when the loop ended because the game quit, not at end of input.
            if (Application.HasQuit) Console.WriteLine("quit");
            return 0;
        }
    }
}
