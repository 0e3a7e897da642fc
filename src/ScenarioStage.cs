using DORNEMEX;
using CalmeNo;
