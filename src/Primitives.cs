using UnityEngine;
using CalmeNo;
using DORNEMEX;
using DORNEMEXHelper;
using DORNEMEXPrimitiveVis;
