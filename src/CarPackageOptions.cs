using CalmeNo;
using DORNEMEX;
using System.Runtime;
using PhofPhracturator;
using GarneVio;
using DORNEMEXHelper;
