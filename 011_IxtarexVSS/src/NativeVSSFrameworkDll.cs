/*
 * Empty public class that has only a parameterless constructor.
 */
namespace Ixtarex.VSS {
    public class NativeVSSFrameworkDll {
        public NativeVSSFrameworkDll() {
        }
    }
}
