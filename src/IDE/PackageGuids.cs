/*
 * Holds the guid strings and parsed Guid values for the package, its command sets and its image
 * set. Several repeat literals used elsewhere. guidIdePackageString equals
 * IdePackage.PackageGuidString. CmdSet matches WebViewWrapperCommand, CmdSet1 matches InsertCode,
 * and CmdSet2 matches AddToChat. Changing a value means changing both places.
 */
namespace Ide
{
    internal sealed class PackageGuids
    {
        public const string guidIdePackageString = "d2745b1b-1d0d-4ccc-8a7c-0a500d417982";
        public const string guidIdePackageCmdSetString = "8d3d0ee0-77c8-4e8a-b2f3-e2de4808b321";
        public const string guidImagesString = "75712d21-6534-4618-a4f8-85d9d9452b40";
        public const string guidIdePackageCmdSet1String = "7d876e84-4937-4937-bf41-6025d97c163a";
        public const string guidIdePackageCmdSet2String = "ce264dff-043c-4632-9249-6f3c63786b89";
        public const string guidIdePackageCmdSet3String = "deeaaa01-9de0-49ec-856f-22a94bc10131";

        /// <summary>
        /// These are parsed once, during type initialization.
        /// </summary>
        public static System.Guid guidIdePackage = new System.Guid(guidIdePackageString);
        public static System.Guid guidIdePackageCmdSet = new System.Guid(guidIdePackageCmdSetString);
        public static System.Guid guidImages = new System.Guid(guidImagesString);
        public static System.Guid guidIdePackageCmdSet1 = new System.Guid(guidIdePackageCmdSet1String);
        public static System.Guid guidIdePackageCmdSet2 = new System.Guid(guidIdePackageCmdSet2String);
        public static System.Guid guidIdePackageCmdSet3 = new System.Guid(guidIdePackageCmdSet3String);
    }
}
