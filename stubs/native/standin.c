/* Stands in for the native core's object and property bookkeeping: handles given out by
   *_Construct and freed by *_Destruct, the values that setters keep per handle, and the functions
   that standin_set_override puts in place of generated entries. */
#include "standin.h"

#include <pthread.h>

#define HANDLE_BYTES 256
#define BUCKETS 4096

typedef struct Value
{
	struct Value* next;
	char* key;
	size_t size;
	int is_string;
	unsigned char* data;
} Value;

typedef struct Record
{
	struct Record* next;
	const void* self;
	int owned;
	Value* values;
} Record;

static Record* records[BUCKETS];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static size_t bucket_of(const void* self)
{
	uintptr_t h = (uintptr_t)self;
	h ^= h >> 17;
	h *= 0x9E3779B97F4A7C15ull;
	return (size_t)(h >> 40) % BUCKETS;
}

static Record* find_record(const void* self, int create)
{
	size_t b = bucket_of(self);
	for (Record* r = records[b]; r; r = r->next)
		if (r->self == self)
			return r;
	if (!create)
		return NULL;
	Record* r = calloc(1, sizeof(Record));
	r->self = self;
	r->next = records[b];
	records[b] = r;
	return r;
}

static Value* find_value(Record* r, const char* key)
{
	for (Value* v = r ? r->values : NULL; v; v = v->next)
		if (strcmp(v->key, key) == 0)
			return v;
	return NULL;
}

void* standin_new_handle(void)
{
	void* handle = calloc(1, HANDLE_BYTES);
	pthread_mutex_lock(&lock);
	find_record(handle, 1)->owned = 1;
	pthread_mutex_unlock(&lock);
	return handle;
}

void standin_free_handle(void* handle)
{
	if (!handle)
		return;
	pthread_mutex_lock(&lock);
	size_t b = bucket_of(handle);
	for (Record** link = &records[b]; *link; link = &(*link)->next)
	{
		Record* r = *link;
		if (r->self != handle)
			continue;
		*link = r->next;
		for (Value* v = r->values; v;)
		{
			Value* next = v->next;
			free(v->key);
			free(v->data);
			free(v);
			v = next;
		}
		if (r->owned)
			free(handle);
		free(r);
		break;
	}
	pthread_mutex_unlock(&lock);
}

static void put(const void* self, const char* key, const void* data, size_t size, int is_string)
{
	pthread_mutex_lock(&lock);
	Record* r = find_record(self, 1);
	Value* v = find_value(r, key);
	if (!v)
	{
		v = calloc(1, sizeof(Value));
		v->key = strdup(key);
		v->next = r->values;
		r->values = v;
	}
	free(v->data);
	v->data = malloc(size ? size : 1);
	if (size)
		memcpy(v->data, data, size);
	v->size = size;
	v->is_string = is_string;
	pthread_mutex_unlock(&lock);
}

void standin_set(const void* self, const char* key, const void* data, size_t size)
{
	put(self, key, data, size, 0);
}

int standin_get(const void* self, const char* key, void* out, size_t size)
{
	pthread_mutex_lock(&lock);
	Value* v = find_value(find_record(self, 0), key);
	if (v)
		memcpy(out, v->data, v->size < size ? v->size : size);
	pthread_mutex_unlock(&lock);
	return v != NULL;
}

void standin_set_str(const void* self, const char* key, const char* s)
{
	if (!s)
	{
		pthread_mutex_lock(&lock);
		Value* v = find_value(find_record(self, 0), key);
		if (v)
		{
			free(v->data);
			v->data = NULL;
			v->size = 0;
			v->is_string = 1;
		}
		pthread_mutex_unlock(&lock);
		return;
	}
	put(self, key, s, strlen(s) + 1, 1);
}

const char* standin_get_str(const void* self, const char* key)
{
	pthread_mutex_lock(&lock);
	Value* v = find_value(find_record(self, 0), key);
	const char* s = v && v->is_string ? (const char*)v->data : NULL;
	pthread_mutex_unlock(&lock);
	return s;
}

char* standin_dup_str(const void* self, const char* key)
{
	pthread_mutex_lock(&lock);
	Value* v = find_value(find_record(self, 0), key);
	char* s = v && v->is_string && v->data ? strdup((const char*)v->data) : NULL;
	pthread_mutex_unlock(&lock);
	return s;
}

void* standin_get_ptr(const void* self, const char* key)
{
	void* result = NULL;
	pthread_mutex_lock(&lock);
	Value* v = find_value(find_record(self, 0), key);
	if (v && v->is_string)
		result = v->data;
	else if (v)
		memcpy(&result, v->data, v->size < sizeof(result) ? v->size : sizeof(result));
	pthread_mutex_unlock(&lock);
	return result;
}

char* standin_dup(const char* s)
{
	return s ? strdup(s) : NULL;
}

/* The overrides: one node a name, made on the name's first lookup or setting and never freed, so
   that an entry can keep a pointer to its node; only the node's function changes. */
#define OVERRIDE_BUCKETS 1024

struct StandinOverride
{
	struct StandinOverride* next;
	char* entry;
	void* function;
};

static StandinOverride* overrides[OVERRIDE_BUCKETS];

static StandinOverride* find_override(const char* entry)
{
	uint32_t h = 2166136261u;
	for (const char* c = entry; *c; c++)
		h = (h ^ (unsigned char)*c) * 16777619u;
	StandinOverride** bucket = &overrides[h % OVERRIDE_BUCKETS];
	pthread_mutex_lock(&lock);
	StandinOverride* o = *bucket;
	while (o && strcmp(o->entry, entry) != 0)
		o = o->next;
	if (!o)
	{
		o = calloc(1, sizeof(StandinOverride));
		o->entry = strdup(entry);
		o->next = *bucket;
		*bucket = o;
	}
	pthread_mutex_unlock(&lock);
	return o;
}

void* standin_override(StandinOverride** slot, const char* entry)
{
	StandinOverride* o = __atomic_load_n(slot, __ATOMIC_ACQUIRE);
	if (!o)
	{
		o = find_override(entry);
		__atomic_store_n(slot, o, __ATOMIC_RELEASE);
	}
	return __atomic_load_n(&o->function, __ATOMIC_ACQUIRE);
}

STANDIN_EXPORT void standin_set_override(const char* entry, void* function)
{
	if (entry)
		__atomic_store_n(&find_override(entry)->function, function, __ATOMIC_RELEASE);
}
