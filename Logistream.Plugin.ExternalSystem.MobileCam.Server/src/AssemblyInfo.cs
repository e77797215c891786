using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security;


// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle ( "SmartphoneConnect plugin for Evidence Manager" )]
[assembly: AssemblyDescription ( "Receives captured scan data and sends them to cloud application." )]
[assembly: AssemblyConfiguration ( "" )]
[assembly: AssemblyTrademark ( "" )]
[assembly: AssemblyCulture ( "" )]


// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//

[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
