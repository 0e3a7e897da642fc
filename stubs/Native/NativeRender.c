/* Stand-in for the native track renderer plug-in behind IPlatformRenderer: it loads a track's
   render bundle and draws it from the render event that cameras issue. Here a loader only finds
   the bundle file and notes its size, and the render event draws nothing (it counts the calls). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef struct Bundle {
	char *path;
	long long size;	/* -1: the file is not there */
} Bundle;

static long long s_render_events;

void *CreateLoader(const char *file_path)
{
	struct stat st;
	Bundle *b = calloc(1, sizeof(Bundle));
	if (b == NULL)
		return NULL;
	b->path = strdup(file_path != NULL ? file_path : "");
	b->size = (file_path != NULL && stat(file_path, &st) == 0) ? (long long)st.st_size : -1;
	return b;
}

/* The file is examined at once, so a loader is finished as soon as it exists. */
int CheckLoaderFinished(void *loader)
{
	(void)loader;
	return 1;
}

/* Hands over the loaded resources (NULL when the bundle was not found) and ends the loader. */
void *FinalizeLoader(void *loader)
{
	Bundle *b = loader;
	if (b == NULL)
		return NULL;
	if (b->size < 0) {
		free(b->path);
		free(b);
		return NULL;
	}
	return b;
}

void UnloadResources(void *resources)
{
	Bundle *b = resources;
	if (b == NULL)
		return;
	free(b->path);
	free(b);
}

long long GetResourcesSize(void *resources)
{
	return resources != NULL ? ((Bundle *)resources)->size : -1;
}

static void OnRenderEvent(int event_id)
{
	(void)event_id;
	s_render_events++;
}

void *GetRenderEventFunc(void)
{
	return (void *)OnRenderEvent;
}

long long GetRenderEventCount(void)
{
	return s_render_events;
}
