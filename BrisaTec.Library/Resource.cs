/*
 * Holds string resource ids; the static constructor calls UpdateIdValues after the field
 * initializers and before any read.
 */
namespace BrisaTec.Library {
    public partial class Resource {
        public partial class String {
            public static int ApplicationName = 2130968577;
            public static int Hello = 2130968576;

            static String() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
        }
    }
}
