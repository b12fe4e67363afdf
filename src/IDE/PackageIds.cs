/*
 * Holds numeric command, menu, group and image ids. Several are 0x0100, which is allowed because
 * ids only need to be unique within one command set guid.
 */
namespace Ide
{
    internal sealed class PackageIds
    {
        public const int WebViewWrapperCommandId = 0x0100;
        public const int MenuGroupInCodeEditor = 0x0200;
        public const int logo = 1;
        public const int MyMenu = 0x0100;
        public const int MyMenuSubGroup = 0x0101;
        public const int cmdidInsertCode = 0x103;
        public const int MyMenuGroup = 0x1020;
        public const int cmdidAddToChat = 0x100;
        public const int cmdidCommand1 = 0x0100;
    }
}
