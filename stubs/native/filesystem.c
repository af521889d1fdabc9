/* Stands in for the native core's file system (FileSystemManager, NativeFileSystem, NativeFile,
   TalrolinStream_private, TalrolinMemoryStream_private): files are opened, read, written and
   sought on the real file system. A relative path is looked up in the data paths that the start
   hands over (FileSystemManager_Init_private, FileSystemManager_AddDataPath_private), then under
   the root path; saves and caches go to Save/ and Cache/ under the root path. Zip search paths
   and directory listings answer empty. */
#include "standin.h"

#include <errno.h>
#include <pthread.h>
#include <stdio.h>
#include <sys/stat.h>
#include <unistd.h>

enum { LocationAsset = 0, LocationSave = 1, LocationCache = 2 };
enum { ModeRead = 0, ModeWrite = 1, ModeWriteCompressed = 2, ModeAppend = 3 };

typedef void (*FileOpenedFunc)(const char* path, int32_t openMode);
typedef void (*FileClosedFunc)(const char* path);

#define MAX_DATA_PATHS 64

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static char* root_path;
static char* data_paths[MAX_DATA_PATHS];
static int data_path_count;
static char* save_path;
static char* cache_path;
static FileOpenedFunc file_opened;
static FileClosedFunc file_closed;

/* A file or a memory buffer behind one handle. */
typedef struct Stream
{
	FILE* file;
	char* path;
	unsigned char* memory;
	size_t memory_length;
	size_t memory_capacity;
	size_t memory_position;
	int owns_memory;
	int can_read;
	int can_write;
} Stream;

static int is_file(const char* path)
{
	struct stat st;
	return path && stat(path, &st) == 0 && S_ISREG(st.st_mode);
}

static int exists(const char* path)
{
	struct stat st;
	return path && stat(path, &st) == 0;
}

static char* join(const char* directory, const char* name)
{
	size_t length = strlen(directory) + strlen(name) + 2;
	char* path = malloc(length);
	snprintf(path, length, "%s%s%s", directory, directory[0] && directory[strlen(directory) - 1] != '/' ? "/" : "", name);
	return path;
}

static void make_parents(const char* path)
{
	char* copy = strdup(path);
	for (char* p = copy + 1; *p; p++)
	{
		if (*p != '/')
			continue;
		*p = 0;
		mkdir(copy, 0777);
		*p = '/';
	}
	free(copy);
}

/* The file a path names: itself when absolute, else the first data path (or the root path) that
   holds it; a path to write to goes to the first data path when none holds it. */
static char* resolve(const char* path, int for_writing)
{
	if (!path)
		return NULL;
	if (path[0] == '/')
		return strdup(path);
	char* found = NULL;
	pthread_mutex_lock(&lock);
	for (int i = 0; i < data_path_count && !found; i++)
	{
		char* candidate = join(data_paths[i], path);
		if (exists(candidate))
			found = candidate;
		else
			free(candidate);
	}
	if (!found && root_path)
	{
		char* candidate = join(root_path, path);
		if (exists(candidate))
			found = candidate;
		else
			free(candidate);
	}
	if (!found && for_writing)
		found = join(data_path_count > 0 ? data_paths[0] : root_path ? root_path : ".", path);
	pthread_mutex_unlock(&lock);
	return found ? found : strdup(path);
}

static const char* location_directory(int32_t location, char** cached, const char* leaf)
{
	pthread_mutex_lock(&lock);
	if (!*cached)
		*cached = join(root_path ? root_path : ".", leaf);
	pthread_mutex_unlock(&lock);
	return *cached;
}

static Stream* open_stream(const char* path, int32_t mode)
{
	const char* flags = mode == ModeRead ? "rb" : mode == ModeAppend ? "ab" : "wb";
	if (mode != ModeRead)
		make_parents(path);
	FILE* file = fopen(path, flags);
	if (!file)
		return NULL;
	Stream* stream = standin_new_handle();
	stream->file = file;
	stream->path = strdup(path);
	stream->can_read = mode == ModeRead;
	stream->can_write = mode != ModeRead;
	if (file_opened)
		file_opened(path, mode == ModeRead ? 0 : 1);
	return stream;
}

static void close_stream(Stream* stream)
{
	if (!stream)
		return;
	if (stream->file)
	{
		fclose(stream->file);
		if (file_closed)
			file_closed(stream->path);
	}
	if (stream->owns_memory)
		free(stream->memory);
	free(stream->path);
	standin_free_handle(stream);
}

static int32_t stream_length(Stream* s)
{
	if (!s)
		return 0;
	if (!s->file)
		return (int32_t)s->memory_length;
	long position = ftell(s->file);
	fseek(s->file, 0, SEEK_END);
	long length = ftell(s->file);
	fseek(s->file, position, SEEK_SET);
	return (int32_t)length;
}

static int32_t stream_position(Stream* s)
{
	if (!s)
		return 0;
	return s->file ? (int32_t)ftell(s->file) : (int32_t)s->memory_position;
}

static int32_t stream_seek(Stream* s, int32_t offset, int32_t origin)
{
	if (!s)
		return -1;
	if (s->file)
	{
		int whence = origin == 1 ? SEEK_CUR : origin == 2 ? SEEK_END : SEEK_SET;
		if (fseek(s->file, offset, whence) != 0)
			return -1;
		return (int32_t)ftell(s->file);
	}
	long base = origin == 1 ? (long)s->memory_position : origin == 2 ? (long)s->memory_length : 0;
	if (base + offset < 0)
		return -1;
	s->memory_position = (size_t)(base + offset);
	return (int32_t)s->memory_position;
}

static int32_t stream_read(Stream* s, void* buffer, int32_t count)
{
	if (!s || !buffer || count <= 0 || !s->can_read)
		return 0;
	if (s->file)
		return (int32_t)fread(buffer, 1, (size_t)count, s->file);
	size_t left = s->memory_position < s->memory_length ? s->memory_length - s->memory_position : 0;
	size_t n = (size_t)count < left ? (size_t)count : left;
	memcpy(buffer, s->memory + s->memory_position, n);
	s->memory_position += n;
	return (int32_t)n;
}

static void memory_reserve(Stream* s, size_t length)
{
	if (length <= s->memory_capacity)
		return;
	size_t capacity = s->memory_capacity ? s->memory_capacity : 256;
	while (capacity < length)
		capacity *= 2;
	unsigned char* memory = s->owns_memory ? realloc(s->memory, capacity) : malloc(capacity);
	if (!s->owns_memory && s->memory)
		memcpy(memory, s->memory, s->memory_length);
	memset(memory + s->memory_length, 0, capacity - s->memory_length);
	s->memory = memory;
	s->memory_capacity = capacity;
	s->owns_memory = 1;
}

static int32_t stream_write(Stream* s, const void* buffer, int32_t count)
{
	if (!s || !buffer || count <= 0 || !s->can_write)
		return 0;
	if (s->file)
		return (int32_t)fwrite(buffer, 1, (size_t)count, s->file);
	memory_reserve(s, s->memory_position + (size_t)count);
	memcpy(s->memory + s->memory_position, buffer, (size_t)count);
	s->memory_position += (size_t)count;
	if (s->memory_position > s->memory_length)
		s->memory_length = s->memory_position;
	return count;
}

static void stream_set_length(Stream* s, int32_t length)
{
	if (!s || length < 0)
		return;
	if (s->file)
	{
		fflush(s->file);
		if (ftruncate(fileno(s->file), length) != 0)
			return;
	}
	else
	{
		memory_reserve(s, (size_t)length);
		s->memory_length = (size_t)length;
		if (s->memory_position > s->memory_length)
			s->memory_position = s->memory_length;
	}
}

/* FileSystemManager */

STANDIN_EXPORT void* FileSystemManager_Construct(void)
{
	return standin_new_handle();
}

STANDIN_EXPORT void FileSystemManager_Destruct(void* self)
{
	standin_free_handle(self);
}

STANDIN_EXPORT void FileSystemManager_SetCallback(void* self, FileOpenedFunc fileOpened)
{
	file_opened = fileOpened;
}

STANDIN_EXPORT void FileSystemManager_SetCallback0(void* self, FileClosedFunc fileClosed)
{
	file_closed = fileClosed;
}

STANDIN_EXPORT void FileSystemManager_Init_private(void* self, const char* rootPath, const char* dataPath)
{
	pthread_mutex_lock(&lock);
	free(root_path);
	root_path = rootPath ? strdup(rootPath) : NULL;
	for (int i = 0; i < data_path_count; i++)
		free(data_paths[i]);
	data_path_count = 0;
	if (dataPath && dataPath[0])
		data_paths[data_path_count++] = strdup(dataPath);
	free(save_path);
	free(cache_path);
	save_path = cache_path = NULL;
	pthread_mutex_unlock(&lock);
}

STANDIN_EXPORT void FileSystemManager_AddDataPath_private(void* self, const char* dataPath, uint8_t front)
{
	if (!dataPath)
		return;
	pthread_mutex_lock(&lock);
	if (data_path_count < MAX_DATA_PATHS)
	{
		if (front)
		{
			memmove(data_paths + 1, data_paths, sizeof(char*) * (size_t)data_path_count);
			data_paths[0] = strdup(dataPath);
		}
		else
		{
			data_paths[data_path_count] = strdup(dataPath);
		}
		data_path_count++;
	}
	pthread_mutex_unlock(&lock);
}

STANDIN_EXPORT void FileSystemManager_RemoveDataPath_private(void* self, const char* dataPath)
{
	if (!dataPath)
		return;
	pthread_mutex_lock(&lock);
	for (int i = 0; i < data_path_count; i++)
	{
		if (strcmp(data_paths[i], dataPath) != 0)
			continue;
		free(data_paths[i]);
		memmove(data_paths + i, data_paths + i + 1, sizeof(char*) * (size_t)(data_path_count - i - 1));
		data_path_count--;
		break;
	}
	pthread_mutex_unlock(&lock);
}

/* NativeFileSystem and NativeFile */

STANDIN_EXPORT void* NativeFileSystem_OpenFile(const char* filename, int32_t openMode)
{
	char* path = resolve(filename, openMode != ModeRead);
	Stream* stream = path ? open_stream(path, openMode) : NULL;
	free(path);
	return stream;
}

STANDIN_EXPORT void NativeFileSystem_CloseFile(void* file)
{
	close_stream(file);
}

int standin_file_exists(const char* filename)
{
	char* path = resolve(filename, 0);
	int result = is_file(path);
	free(path);
	return result;
}

STANDIN_EXPORT uint8_t NativeFileSystem_Exists(const char* filename)
{
	return (uint8_t)standin_file_exists(filename);
}

STANDIN_EXPORT void NativeFile_Destruct(void* self)
{
	close_stream(self);
}

STANDIN_EXPORT int32_t NativeFile_Read(void* file, void* outBuffer, uint32_t readSize)
{
	return stream_read(file, outBuffer, (int32_t)readSize);
}

STANDIN_EXPORT int32_t NativeFile_Write(void* file, const void* inBuffer, uint32_t writeSize)
{
	return stream_write(file, inBuffer, (int32_t)writeSize);
}

STANDIN_EXPORT int32_t NativeFile_Seek(void* file, int32_t offset, int32_t seekMode)
{
	return stream_seek(file, offset, seekMode);
}

STANDIN_EXPORT int32_t NativeFile_Tell(void* file)
{
	return stream_position(file);
}

STANDIN_EXPORT int32_t NativeFile_GetSize(void* file)
{
	return stream_length(file);
}

/* TalrolinStream_private */

STANDIN_EXPORT const char* TalrolinStream_private_GetSavePath(void)
{
	return location_directory(LocationSave, &save_path, "Save");
}

STANDIN_EXPORT const char* TalrolinStream_private_GetCachePath(void)
{
	return location_directory(LocationCache, &cache_path, "Cache");
}

STANDIN_EXPORT void* TalrolinStream_private_Construct(const char* relativePath, int32_t location, int32_t mode)
{
	char* path;
	if (relativePath && relativePath[0] != '/' && location == LocationSave)
		path = join(TalrolinStream_private_GetSavePath(), relativePath);
	else if (relativePath && relativePath[0] != '/' && location == LocationCache)
		path = join(TalrolinStream_private_GetCachePath(), relativePath);
	else
		path = resolve(relativePath, mode != ModeRead);
	Stream* stream = path ? open_stream(path, mode) : NULL;
	free(path);
	/* A stream that can't be opened is still an object, one that is not open. */
	return stream ? stream : standin_new_handle();
}

STANDIN_EXPORT void TalrolinStream_private_Destruct(void* self)
{
	close_stream(self);
}

STANDIN_EXPORT uint8_t TalrolinStream_private_GetIsOpen(void* self)
{
	Stream* s = self;
	return s && (s->file || s->memory || s->can_write);
}

STANDIN_EXPORT uint8_t TalrolinStream_private_GetCanRead(void* self)
{
	return self && ((Stream*)self)->can_read;
}

STANDIN_EXPORT uint8_t TalrolinStream_private_GetCanSeek(void* self)
{
	return TalrolinStream_private_GetIsOpen(self);
}

STANDIN_EXPORT uint8_t TalrolinStream_private_GetCanWrite(void* self)
{
	return self && ((Stream*)self)->can_write;
}

STANDIN_EXPORT int32_t TalrolinStream_private_GetLength(void* self)
{
	return stream_length(self);
}

STANDIN_EXPORT int32_t TalrolinStream_private_GetPosition(void* self)
{
	return stream_position(self);
}

STANDIN_EXPORT void TalrolinStream_private_SetPosition(void* self, int32_t pos)
{
	stream_seek(self, pos, 0);
}

STANDIN_EXPORT void TalrolinStream_private_Flush(void* self)
{
	Stream* s = self;
	if (s && s->file)
		fflush(s->file);
}

STANDIN_EXPORT int32_t TalrolinStream_private_Seek(void* self, int32_t pos, int32_t seekOrigin)
{
	return stream_seek(self, pos, seekOrigin);
}

STANDIN_EXPORT void TalrolinStream_private_SetLength(void* self, int32_t length)
{
	stream_set_length(self, length);
}

STANDIN_EXPORT int32_t TalrolinStream_private_Read(void* self, void* buffer, int32_t offset, int32_t count)
{
	return buffer ? stream_read(self, (unsigned char*)buffer + offset, count) : 0;
}

STANDIN_EXPORT void TalrolinStream_private_Write(void* self, const void* buffer, int32_t offset, int32_t count)
{
	if (buffer)
		stream_write(self, (const unsigned char*)buffer + offset, count);
}

STANDIN_EXPORT void TalrolinStream_private_Write0(void* self, const char* text)
{
	if (text)
		stream_write(self, text, (int32_t)strlen(text));
}

STANDIN_EXPORT uint8_t TalrolinStream_private_Exists(const char* path)
{
	return NativeFileSystem_Exists(path);
}

STANDIN_EXPORT void* TalrolinStream_private_GetInternalStreamHandle(void* self)
{
	return self;
}

/* TalrolinMemoryStream_private: a stream over a buffer (the caller's, or its own). */

STANDIN_EXPORT void* TalrolinMemoryStream_private_Construct(uint8_t deleteWhenDestroyed, uint32_t size, void* buffer)
{
	Stream* stream = standin_new_handle();
	stream->can_read = 1;
	stream->can_write = 1;
	if (buffer)
	{
		stream->memory = buffer;
		stream->memory_length = size;
		stream->memory_capacity = size;
		/* The caller's buffer stays the caller's to free. */
		stream->owns_memory = 0;
	}
	else
	{
		memory_reserve(stream, size);
	}
	return stream;
}

STANDIN_EXPORT void TalrolinMemoryStream_private_Destruct(void* self)
{
	close_stream(self);
}

STANDIN_EXPORT uint8_t TalrolinMemoryStream_private_GetIsOpen(void* self)
{
	return self != NULL;
}

STANDIN_EXPORT uint8_t TalrolinMemoryStream_private_GetCanRead(void* self)
{
	return self != NULL;
}

STANDIN_EXPORT uint8_t TalrolinMemoryStream_private_GetCanSeek(void* self)
{
	return self != NULL;
}

STANDIN_EXPORT uint8_t TalrolinMemoryStream_private_GetCanWrite(void* self)
{
	return self != NULL;
}

STANDIN_EXPORT int32_t TalrolinMemoryStream_private_GetLength(void* self)
{
	return stream_length(self);
}

STANDIN_EXPORT int32_t TalrolinMemoryStream_private_GetPosition(void* self)
{
	return stream_position(self);
}

STANDIN_EXPORT void TalrolinMemoryStream_private_SetPosition(void* self, int32_t pos)
{
	stream_seek(self, pos, 0);
}

STANDIN_EXPORT void TalrolinMemoryStream_private_Flush(void* self)
{
}

STANDIN_EXPORT int32_t TalrolinMemoryStream_private_Seek(void* self, int32_t pos, int32_t seekOrigin)
{
	return stream_seek(self, pos, seekOrigin);
}

STANDIN_EXPORT void TalrolinMemoryStream_private_SetLength(void* self, int32_t length)
{
	stream_set_length(self, length);
}

STANDIN_EXPORT int32_t TalrolinMemoryStream_private_Read(void* self, void* buffer, int32_t offset, int32_t count)
{
	return buffer ? stream_read(self, (unsigned char*)buffer + offset, count) : 0;
}

STANDIN_EXPORT void TalrolinMemoryStream_private_Write(void* self, const void* buffer, int32_t offset, int32_t count)
{
	if (buffer)
		stream_write(self, (const unsigned char*)buffer + offset, count);
}

STANDIN_EXPORT void* TalrolinMemoryStream_private_GetInternalStreamHandle(void* self)
{
	return self;
}
