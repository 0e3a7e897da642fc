using DORNEMEX;
using GarneVio;
