using UnityEngine;
using CalmeNo;
using DORNEMEX;
