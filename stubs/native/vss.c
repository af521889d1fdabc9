/* Stands in for the native sound system (VSS) that the program's sound front (part 011) wraps: it
   plays nothing, but it makes what the front asks for, so that the front's own bookkeeping runs.
   Contexts (each with its global actor), actors, listeners and playbacks get fresh non-zero ids; a
   bank loads, with a fresh id, when its file is there (looked up as the file system's entries look
   files up), and not otherwise. Every other sound entry is the generated one. */
#include "standin.h"

static uint64_t next_id;

static uint64_t fresh_id(void)
{
	return __atomic_add_fetch(&next_id, 1, __ATOMIC_SEQ_CST);
}

/* 0 is success; the ids are written where the caller points. */
STANDIN_EXPORT int32_t VoxSoundSystemFramework_CreateContext_private(uint64_t* outContextID, uint64_t* outGlobalActorID)
{
	if (outContextID == NULL || outGlobalActorID == NULL)
		return 1;
	*outContextID = fresh_id();
	*outGlobalActorID = fresh_id();
	return 0;
}

STANDIN_EXPORT int32_t VoxSoundSystemFramework_CreateListener_private(uint64_t* outListenerID, uint64_t inContextId)
{
	if (outListenerID == NULL)
		return 1;
	*outListenerID = fresh_id();
	return 0;
}

STANDIN_EXPORT uint64_t VoxSoundSystemFramework_CreateActor(uint64_t inContextID)
{
	return fresh_id();
}

STANDIN_EXPORT uint64_t VoxSoundSystemFramework_CreateActor0(const char* inActorTemplateGUID, uint64_t inContextID)
{
	return fresh_id();
}

STANDIN_EXPORT uint64_t VoxSoundSystemFramework_CreateActor1(uint64_t inContextID, const char* inActorLabel)
{
	return fresh_id();
}

STANDIN_EXPORT uint64_t VoxSoundSystemFramework_CreateActor2(const char* inActorTemplateGUID, uint64_t inContextID, const char* inActorLabel)
{
	return fresh_id();
}

STANDIN_EXPORT uint64_t VoxSoundSystemFramework_AudioSyncReferenceCreate(const char* inActionGUID, uint64_t inActorID)
{
	return fresh_id();
}

/* A bank's id, or 0 when its file is not there. */
STANDIN_EXPORT uint32_t VoxSoundSystemFramework_LoadDataBank(const char* inBankFilePath)
{
	if (inBankFilePath == NULL || !standin_file_exists(inBankFilePath))
		return 0;
	return (uint32_t)fresh_id();
}
