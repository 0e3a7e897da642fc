/* Stand-in for the native XboxOneWheel library (racing wheels on the console). No wheel is ever
   connected here: the count is zero and every call about a wheel id finds none. */
#include <stdint.h>
#include <string.h>

typedef void (*WheelFn_t)(uint64_t controllerId);

static WheelFn_t s_connected, s_disconnected;

void InstallWheelConnectedFn(WheelFn_t f) { s_connected = f; }
void InstallWheelDisconnectedFn(WheelFn_t f) { s_disconnected = f; }
void Initialize(void) { }
int GetNumWheelsConnected(void) { return 0; }
uint64_t GetWheelId(int idx) { (void)idx; return 0; }
/* The state is left untouched and the read fails: no wheel has this id. */
int GetWheelState(uint64_t id, void *state) { (void)id; (void)state; return 0; }
int GetSteeringRange(uint64_t id) { (void)id; return 0; }
int SetWheelConstantForce(uint64_t id, float force) { (void)id; (void)force; return 0; }
uint32_t GetWheelXboxUserId(uint64_t id) { (void)id; return 0; }
uint32_t GetWheelVidPid(uint64_t id) { (void)id; return 0; }
uint32_t SetWheelPowerLevel(uint64_t id, float p) { (void)id; (void)p; return 0; }
void ReinitWheel(uint64_t id) { (void)id; }
void ReinitWheels(void) { }
void SetAutocenter(uint64_t id, int on) { (void)id; (void)on; }
