// Stand-in: the code hides its own strings behind stringify_token, whose values are not part of
// this code. Nothing is decoded here: each member holds its own name as a placeholder, so
// the knock reply and the BootAuth request must use these names as their keys.
namespace Zalvito.Service.Alrazo.App
{
    internal static class stringify_token
    {
        public const string f09226dd7743c0bafabf04ac47f957c1 = "f09226dd7743c0bafabf04ac47f957c1";
        public const string f09227592d79ceaf73db8237f4e14010 = "f09227592d79ceaf73db8237f4e14010";
        public const string f0922aa9fe9e2e0556c47ae65f45352a = "f0922aa9fe9e2e0556c47ae65f45352a";
        public const string f09231d771a1079c09573c413110ff2c = "f09231d771a1079c09573c413110ff2c";
        public const string f09236f93ebba7eb98f1b0014f36e879 = "f09236f93ebba7eb98f1b0014f36e879";
        public const string f09237bad526c7b7fdbc8d5374e64e24 = "f09237bad526c7b7fdbc8d5374e64e24";
        public const string f09242b6edd1a9dd905884456a99b8b6 = "f09242b6edd1a9dd905884456a99b8b6";
        public const string f0926b26e0e6e2e0ec97abe9937a5c31 = "f0926b26e0e6e2e0ec97abe9937a5c31";
        public const string f0926d913dc718497352cb80984edc7f = "f0926d913dc718497352cb80984edc7f";
        public const string f0927af08090f9c8c1fbab242ac76af4 = "f0927af08090f9c8c1fbab242ac76af4";
        public const string f09282d33cfed6f42214319c86fbf35e = "f09282d33cfed6f42214319c86fbf35e";
        public const string f092922a095a99bc3455e30d7bc1875e = "f092922a095a99bc3455e30d7bc1875e";
        public const string f0929fa69c002a88cff65acaf9313bdb = "f0929fa69c002a88cff65acaf9313bdb";
        public const string f092a86b6f346c142f8c241218b4ad4c = "f092a86b6f346c142f8c241218b4ad4c";
        public const string f092a9640984a620b0a595ba94e65ace = "f092a9640984a620b0a595ba94e65ace";
    }
}
