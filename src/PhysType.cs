using DORNEMEX;
using CalmeNo;
using EquationSolver;
using PhofPhracturator;
