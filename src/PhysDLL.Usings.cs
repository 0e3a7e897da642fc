using UnityEngine;
using System.Security;
