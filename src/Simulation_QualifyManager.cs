using System.Security;
using DORNEMEX;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
