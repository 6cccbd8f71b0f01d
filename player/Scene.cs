/*
 * Builds the whole scene in code. Load makes each root object, wires the controllers' references
 * through the helper builders and hands the ten roots to Engine.Load. ImageTarget, P1Prefab,
 * TechViewPrefab and HotspotsPrefab all use Child to parent new objects and Clips to attach clip
 * lists. The order matters: the data path is set first, and SceneController is wired last because
 * it references every other controller. The returned Scene's fields are what the host loop reaches
 * into afterwards.
 */
using System.Reflection;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The scene file's part: builds the scene objects and the prefabs, sets their fields as the
    /// scene would, and loads them. The art is missing: clips have placeholder lengths and
    /// renderers draw nothing.
    /// </summary>
    public class Scene
    {
        /// <summary>
        /// Every field is set once by Load. SceneController ends up holding references to all the
        /// other controllers.
        /// </summary>
        public SceneController SceneController;
        /// <summary>
        /// Holds ImageTarget1 then ImageTarget2; the host's marker command numbers them 1 and 2.
        /// </summary>
        public ImageTargetController[] ImageTargets;
        public GameObject ArCameraContainer;
        /// <summary>
        /// The host's ui command reaches the UI through this controller's Manager.
        /// </summary>
        public GuiController GuiController;
        public CarController CarController;
        public ScreenshotController ScreenshotController;
        public SocialController SocialController;

        /// <summary>
        /// Loads the scene with its data folder and runs its first frame.
        /// </summary>
        public static Scene Load(string persistentDataPath)
        {
            // Set before any object is built, so that code run during the load, and later gallery
            // saves, use the folder the host chose.
            Application.persistentDataPath = persistentDataPath;
            Scene scene = new Scene();

            // The AR camera looks at the markers, 10 units ahead of it.
            scene.ArCameraContainer = new GameObject("ARCameraContainer");
            GameObject arCamera = Child(scene.ArCameraContainer, "ARCamera");
            arCamera.AddComponent<Camera>();
            // This same ARCamera object is passed below as the screenshot controller's MainCamera.
            arCamera.tag = "MainCamera";

            // The second marker's image stays hidden on the device.
            scene.ImageTargets = new[]
            {
                ImageTarget("ImageTarget1", scene.ArCameraContainer, false),
                ImageTarget("ImageTarget2", scene.ArCameraContainer, true)
            };

            scene.GuiController = new GameObject("GUICamera").AddComponent<GuiController>();

            GameObject car = new GameObject("Car");
            // Placed 10 units ahead, at the same spot as both markers.
            car.transform.localPosition = new Vector3(0, 0, 10);
            scene.CarController = car.AddComponent<CarController>();
            // The prefab roots are built as ordinary objects but are left out of the roots given
            // to Engine.Load. They are reachable only through these three fields.
            scene.CarController.P1ControllerPrefab = P1Prefab();
            scene.CarController.TechViewControllerPrefab = TechViewPrefab();
            scene.CarController.HotspotsControllerPrefab = HotspotsPrefab();

            GameObject screenshotCamera = new GameObject("ScreenshotCamera");
            screenshotCamera.AddComponent<Camera>();
            MeshRenderer screenshotPlane = Child(screenshotCamera, "ScreenshotPlane").AddComponent<MeshRenderer>();
            scene.ScreenshotController = new GameObject("Screenshot").AddComponent<ScreenshotController>();
            scene.ScreenshotController.ScreenshotPlane = screenshotPlane;
            // Gets the ARCamera GameObject itself, not its Camera component.
            scene.ScreenshotController.MainCamera = arCamera;
            scene.ScreenshotController.ScreenshotCamera = screenshotCamera;

            scene.SocialController = new GameObject("Social").AddComponent<SocialController>();
            // These fields take GameObjects, so each one is given the gameObject of the component
            // just added.
            scene.SocialController.FacebookMobileManager = new GameObject("FacebookManager").AddComponent<FacebookX>().gameObject;
            scene.SocialController.TwitterAndroidManager = new GameObject("TwitterAndroidManager").AddComponent<TwitterX>().gameObject;

            GameObject sceneObject = new GameObject("SceneController");
            scene.SceneController = sceneObject.AddComponent<SceneController>();
            scene.SceneController.ImageTargetController1 = scene.ImageTargets[0];
            scene.SceneController.ImageTargetController2 = scene.ImageTargets[1];
            scene.SceneController.GuiController = scene.GuiController;
            scene.SceneController.CarController = scene.CarController;
            scene.SceneController.ScreenshotController = scene.ScreenshotController;
            scene.SceneController.SocialController = scene.SocialController;
            // Each of the four sound effects gets its own child object carrying one AudioSource.
            scene.SceneController.CameraClickSoundEffect = Child(sceneObject, "CameraClick").AddComponent<AudioSource>();
            scene.SceneController.PopSoundEffect = Child(sceneObject, "Pop").AddComponent<AudioSource>();
            scene.SceneController.SwooshSoundEffect = Child(sceneObject, "Swoosh").AddComponent<AudioSource>();
            scene.SceneController.TapSoundEffect = Child(sceneObject, "Tap").AddComponent<AudioSource>();

            GameObject fpsIndicator = new GameObject("FpsIndicator");
            fpsIndicator.AddComponent<FpsIndicator>();

            // These are the ten root objects, in this order; any object not reachable from them,
            // such as the three prefabs, is left out.
            Engine.Load(scene.ArCameraContainer, scene.ImageTargets[0].gameObject, scene.ImageTargets[1].gameObject,
                        scene.GuiController.gameObject, car, screenshotCamera, scene.ScreenshotController.gameObject,
                        scene.SocialController.gameObject, sceneObject, fpsIndicator);
            Engine.Frame();
            return scene;
        }

        /// <summary>
        /// The child keeps the default local position unless the caller moves it.
        /// </summary>
        private static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.parent = parent.transform;
            return child;
        }

        private static Animation Clips(GameObject obj, float length, params string[] names)
        {
            // An existing Animation is reused, so a second call on the same object adds to one
            // clip list; TechView gets its 3-second take and its 1-second shadow clips this way.
            // Every clip added here plays once, and the returned Animation lets a caller chain a
            // looping clip.
            Animation animation = obj.GetComponent<Animation>() ?? obj.AddComponent<Animation>();
            foreach (string name in names)
            {
                animation.AddClip(name, length);
            }

            return animation;
        }

        private static ImageTargetController ImageTarget(string name, GameObject arCameraContainer, bool hideMarkerImageOnDevice)
        {
            GameObject target = new GameObject(name);
            target.transform.localPosition = new Vector3(0, 0, 10);
            // The host's marker command finds this TrackableBehaviour through GetComponent, so
            // every target needs one.
            target.AddComponent<TrackableBehaviour>();
            target.AddComponent<MeshRenderer>();
            ImageTargetController controller = target.AddComponent<ImageTargetController>();
            controller.ArCameraContainer = arCameraContainer;
            // The first target passes false and the second true.
            controller.HideMarkerImageOnDevice = hideMarkerImageOnDevice;
            return controller;
        }

        /// <summary>
        /// The car's body with its spoiler clips, and the ten airflow segments.
        /// </summary>
        private static P1Controller P1Prefab()
        {
            GameObject root = new GameObject("P1");
            P1Controller p1 = root.AddComponent<P1Controller>();
            p1.P1 = Child(root, "P1Body");
            p1.P1.AddComponent<MeshRenderer>();
            // The body carries four 2-second spoiler transitions between the parked, road and race
            // positions.
            Clips(p1.P1, 2.0F, "parkedToRoad", "roadToRace", "raceToRoad", "roadToParked");
            // There are ten segments: a Road and a Race segment for gears 2 to 5, plus Alt
            // segments for gears 4 and 5. Each pair in a gear shares the same looping clip name.
            p1.Gear2Road = AirflowSegment(root, "Gear2Road", "Gear 2 Anim");
            p1.Gear2Race = AirflowSegment(root, "Gear2Race", "Gear 2 Anim");
            p1.Gear3Road = AirflowSegment(root, "Gear3Road", "Gear 3 Anim");
            p1.Gear3Race = AirflowSegment(root, "Gear3Race", "Gear 3 Anim");
            p1.Gear4Road = AirflowSegment(root, "Gear4Road", "Gear 4 Anim");
            p1.Gear4Race = AirflowSegment(root, "Gear4Race", "Gear 4 Anim");
            p1.Gear4Alt = AirflowSegment(root, "Gear4Alt", "Gear 4 alt Anim");
            p1.Gear5Road = AirflowSegment(root, "Gear5Road", "Gear 5 Anim");
            p1.Gear5Race = AirflowSegment(root, "Gear5Race", "Gear 5 Anim");
            p1.Gear5Alt = AirflowSegment(root, "Gear5Alt", "Gear 5 alt Anim");
            return p1;
        }

        private static GameObject AirflowSegment(GameObject parent, string name, string gearClip)
        {
            GameObject segment = Child(parent, name);
            segment.AddComponent<MeshRenderer>();
            // The fade-out and fade-in clips last 1 second and play once, while the gear clip
            // loops.
            Clips(segment, 1.0F, "Fade Out Anim", "Fade In Anim").AddClip(gearClip, 1.0F, WrapMode.Loop);
            return segment;
        }

        /// <summary>
        /// The lid with its shadow, and the airflow under the car.
        /// </summary>
        private static TechViewController TechViewPrefab()
        {
            GameObject root = new GameObject("TechViewP1");
            TechViewController techView = root.AddComponent<TechViewController>();
            techView.TechView = Child(root, "TechView");
            techView.TechView.AddComponent<MeshRenderer>();
            Clips(techView.TechView, 3.0F, "Take 001");
            Clips(techView.TechView, 1.0F, "Shadow In", "Shadow Out");
            techView.Airflow = Child(root, "Airflow");
            techView.Airflow.AddComponent<MeshRenderer>();
            // The two 1-second fades play once; the 2-second underside clip loops.
            Clips(techView.Airflow, 1.0F, "Fade In Anim", "Fade Out Anim").AddClip("Underside Anim", 2.0F, WrapMode.Loop);
            return techView;
        }

        /// <summary>
        /// Six tappable hotspots, shown and taking taps from the start.
        /// </summary>
        private static HotspotsController HotspotsPrefab()
        {
            GameObject root = new GameObject("Hotspots");
            HotspotsController hotspots = root.AddComponent<HotspotsController>();
            hotspots.IsHotspotClickingEnabled = true;
            // This private flag can only be set through reflection. The name must match the field
            // exactly, or GetField returns null and Load fails with a NullReferenceException.
            typeof(HotspotsController).GetField("shouldShowHotspots", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(hotspots, true);
            // Offsets are in the root's local space: x is −4, 0 or 4, y runs from −3 to 3, and z
            // is 0.
            hotspots.BrakesHotspot = Hotspot(root, "BrakesHotspot", -4, -1);
            hotspots.SuspensionHotspot = Hotspot(root, "SuspensionHotspot", 4, -1);
            hotspots.PowertrainHotspot = Hotspot(root, "PowertrainHotspot", 0, 2);
            hotspots.AeroTopsideHotspot = Hotspot(root, "AeroTopsideHotspot", -4, 3);
            hotspots.AeroUndersideHotspot = Hotspot(root, "AeroUndersideHotspot", 0, -3);
            hotspots.TyresHotspot = Hotspot(root, "TyresHotspot", 4, 3);
            return hotspots;
        }

        private static Hotspot Hotspot(GameObject parent, string name, float x, float y)
        {
            GameObject hotspot = Child(parent, name);
            hotspot.transform.localPosition = new Vector3(x, y, 0);
            // Each hotspot gets layer 11 and a box collider alongside its renderer.
            hotspot.layer = 11;
            hotspot.AddComponent<BoxCollider>();
            hotspot.AddComponent<MeshRenderer>();
            // The fades last 0.5 seconds and play once; the 1-second flash loops.
            Clips(hotspot, 0.5F, "Hotspot Fade In", "Hotspot Fade Out").AddClip("Hotspot Flash", 1.0F, WrapMode.Loop);
            return hotspot.AddComponent<Hotspot>();
        }
    }
}
