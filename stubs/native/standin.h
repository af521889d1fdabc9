/* Stands in for the native core's shared runtime: what the stand-in's C files (hand-written and
   generated) use to give out handles and to keep the values that setters hand in, so that the
   matching getters give them back, and to let a generated entry hand its call to a function put in
   its place. See Native.targets. */
#ifndef STANDIN_H
#define STANDIN_H

#include <stddef.h>
#include <stdio.h>
#include <stdint.h>
#include <string.h>
#include <stdlib.h>

#define STANDIN_EXPORT __attribute__((visibility("default")))

/* A fresh, non-zero handle: a zeroed block, so that a caller reading through it reads zeros. */
void* standin_new_handle(void);
/* Frees a handle that standin_new_handle gave out, with the values kept for it; any other
   pointer only loses its kept values. */
void standin_free_handle(void* handle);

/* Keeps SIZE bytes at DATA as SELF's value under KEY (SELF may be NULL for a global value). */
void standin_set(const void* self, const char* key, const void* data, size_t size);
/* Copies SELF's value under KEY into OUT (at most SIZE bytes); returns 1 if there was one. */
int standin_get(const void* self, const char* key, void* out, size_t size);
/* Keeps a copy of the string S (NULL forgets the value). */
void standin_set_str(const void* self, const char* key, const char* s);
/* The kept string, owned by the store (valid until the value is set again), or NULL. */
const char* standin_get_str(const void* self, const char* key);
/* For a getter that returns a pointer: the kept string, or the kept pointer value, or NULL. */
void* standin_get_ptr(const void* self, const char* key);
/* A malloc'd copy of SELF's kept string under KEY, or NULL: what a getter returning a string to
   .NET gives, since the marshaller frees it. */
char* standin_dup_str(const void* self, const char* key);
/* A malloc'd copy of S (NULL for NULL): what a function returning a string to .NET must give,
   since the marshaller frees it. */
char* standin_dup(const char* s);

/* An entry point's override: the function that standin_set_override put in its place. */
typedef struct StandinOverride StandinOverride;
/* The function that replaces ENTRY, or NULL. SLOT is the entry's own cache (a static pointer,
   NULL at first) of ENTRY's place in the table, so that only its first call looks the name up. */
void* standin_override(StandinOverride** slot, const char* entry);
/* Puts FUNCTION (with ENTRY's C signature) in place of the generated entry ENTRY; NULL gives it
   back its own answer. Exported for the online services' stand-ins (stubs/online). */
STANDIN_EXPORT void standin_set_override(const char* entry, void* function);

/* Whether PATH names a file, looked up as the file system's entry points look it up. */
int standin_file_exists(const char* path);

#endif
