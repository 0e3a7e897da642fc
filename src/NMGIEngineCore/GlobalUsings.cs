// The race code names CarList, its entries and CarDataProvider without importing their namespace
// (92 files); one project-wide import joins them.
global using NMGIEngineCore;
