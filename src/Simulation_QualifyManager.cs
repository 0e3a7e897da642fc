using System.Security;
using DORNEMEX;
using PhofPhracturator;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
