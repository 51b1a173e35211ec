using System.Reflection;

[assembly: AssemblyVersion(AssemblyVersion.MAJOR_VERSION + "." + AssemblyVersion.MINOR_VERSION + "." + AssemblyVersion.REVISION_VERSION)]
[assembly: AssemblyInformationalVersion(AssemblyVersion.MAJOR_VERSION + "." + AssemblyVersion.MINOR_VERSION + "." + AssemblyVersion.REVISION_VERSION + AssemblyVersion.RELEASE_TYPE)]
