// Stand-in for Unity's Screen: a fixed screen size and density that the host may change.
namespace UnityEngine {
    public class Screen {
        public static int width { get; set; } = 1280;

        public static int height { get; set; } = 720;

        public static float dpi { get; set; } = 160f;
    }
}
