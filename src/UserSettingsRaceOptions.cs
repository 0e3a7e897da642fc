using PhofPhracturator;
using DORNEMEX;
using GarneVio;
