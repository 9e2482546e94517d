/*
 * Names of mixer groups that SoundManager looks up to route sounds.
 */
namespace GARDAVEL.Helper {
    public static class AudioGroups {
        public const string Music = "Music";
        public const string SFX = "SFX";
    }
}
