using DORNEMEX;
