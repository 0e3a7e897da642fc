/*
 * Enums that select a scenario's start location, orientation and velocity mode.
 */
using DORNEMEX;

public enum ScenarioStartLocation { SSL_RAW, SSL_IN_PIT };
public enum ScenarioStartOrientation { SSO_CENTERLINE, SSO_RACINGLINE, SSO_RAW };
public enum ScenarioStartVelocity { SSV_V0_PLUS_RACINGLINE, SSV_V0 };
