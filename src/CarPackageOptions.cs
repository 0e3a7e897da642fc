using CalmeNo;
using DORNEMEX;
using System.Runtime;
using GarneVio;
