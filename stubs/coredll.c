/*
 * Stand-in for the parts of Windows CE's coredll.dll that Crazy Concentration calls.
 *
 * The registry is kept on disk: one folder a key, one file a value (its type, then its bytes),
 * under $COREDLL_REGISTRY, or ~/.coredll-registry when that is not set.
 * PlaySound stands in for the device's speaker: it plays nothing and answers success.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_OUTOFMEMORY 14
#define ERROR_MORE_DATA 234
#define REG_CREATED_NEW_KEY 1
#define REG_OPENED_EXISTING_KEY 2
#define HKEY_CLASSES_ROOT 0x80000000u
#define MAX_OPEN_KEYS 64

static const char *rootNames[] = { "HKEY_CLASSES_ROOT", "HKEY_CURRENT_USER", "HKEY_LOCAL_MACHINE", "HKEY_USERS" };

/* The folders of the open keys; a key's handle is its index plus one. */
static char *openKeys[MAX_OPEN_KEYS];

/* Writes the folder of subKey below hKey into path; returns 0, or -1 for an unknown handle. */
static int KeyPath(uint32_t hKey, const char *subKey, char *path, size_t size)
{
	size_t length;
	char *c;

	if (hKey >= HKEY_CLASSES_ROOT && hKey - HKEY_CLASSES_ROOT < 4)
	{
		const char *folder = getenv("COREDLL_REGISTRY");
		if (folder != NULL && folder[0] != '\0')
		{
			snprintf(path, size, "%s/%s", folder, rootNames[hKey - HKEY_CLASSES_ROOT]);
		}
		else
		{
			const char *home = getenv("HOME");
			snprintf(path, size, "%s/.coredll-registry/%s", home != NULL ? home : ".", rootNames[hKey - HKEY_CLASSES_ROOT]);
		}
	}
	else if (hKey >= 1 && hKey <= MAX_OPEN_KEYS && openKeys[hKey - 1] != NULL)
	{
		snprintf(path, size, "%s", openKeys[hKey - 1]);
	}
	else
	{
		return -1;
	}

	if (subKey != NULL && subKey[0] != '\0')
	{
		length = strlen(path);
		snprintf(path + length, size - length, "/%s", subKey);
		for (c = path + length; *c != '\0'; c++)
		{
			if (*c == '\\')
			{
				*c = '/';
			}
		}
	}
	return 0;
}

static int IsFolder(const char *path)
{
	struct stat info;
	return stat(path, &info) == 0 && S_ISDIR(info.st_mode);
}

static int OpenKey(const char *path, uint32_t *phkResult)
{
	int i;

	for (i = 0; i < MAX_OPEN_KEYS; i++)
	{
		if (openKeys[i] == NULL)
		{
			openKeys[i] = strdup(path);
			*phkResult = (uint32_t)(i + 1);
			return ERROR_SUCCESS;
		}
	}
	return ERROR_OUTOFMEMORY;
}

int RegOpenKeyEx(uint32_t hKey, const char *lpSubKey, int32_t ulOptions, int32_t samDesired, uint32_t *phkResult)
{
	char path[4096];

	*phkResult = 0;
	if (KeyPath(hKey, lpSubKey, path, sizeof(path)) != 0)
	{
		return ERROR_INVALID_HANDLE;
	}
	if (!IsFolder(path))
	{
		return ERROR_FILE_NOT_FOUND;
	}
	return OpenKey(path, phkResult);
}

int RegCreateKeyEx(uint32_t hKey, const char *lpSubKey, int32_t reserved, void *lpClass, int32_t dwOptions,
                   int32_t samDesired, int32_t lpSecurityAttributes, uint32_t *phkResult, int32_t *lpdwDisposition)
{
	char path[4096];
	char *c;

	if (KeyPath(hKey, lpSubKey, path, sizeof(path)) != 0)
	{
		return ERROR_INVALID_HANDLE;
	}
	*lpdwDisposition = IsFolder(path) ? REG_OPENED_EXISTING_KEY : REG_CREATED_NEW_KEY;

	/* Make every folder on the way down. */
	for (c = path + 1; ; c++)
	{
		if (*c == '/' || *c == '\0')
		{
			char end = *c;
			*c = '\0';
			mkdir(path, 0755);
			*c = end;
			if (end == '\0')
			{
				break;
			}
		}
	}
	if (!IsFolder(path))
	{
		return ERROR_FILE_NOT_FOUND;
	}
	return OpenKey(path, phkResult);
}

int RegCloseKey(uint32_t hKey)
{
	if (hKey < 1 || hKey > MAX_OPEN_KEYS || openKeys[hKey - 1] == NULL)
	{
		return ERROR_INVALID_HANDLE;
	}
	free(openKeys[hKey - 1]);
	openKeys[hKey - 1] = NULL;
	return ERROR_SUCCESS;
}

int RegQueryValueEx(uint32_t hKey, const char *lpValueName, int32_t lpReserved, int32_t *lpType,
                    uint8_t *lpData, int32_t *lpcbData)
{
	char path[4096];
	int32_t type = 0;
	long size;
	int result = ERROR_SUCCESS;
	FILE *file;

	if (KeyPath(hKey, lpValueName, path, sizeof(path)) != 0)
	{
		return ERROR_INVALID_HANDLE;
	}
	file = fopen(path, "rb");
	if (file == NULL)
	{
		return ERROR_FILE_NOT_FOUND;
	}
	fseek(file, 0, SEEK_END);
	size = ftell(file) - (long)sizeof(type);
	fseek(file, 0, SEEK_SET);
	if (size < 0 || fread(&type, sizeof(type), 1, file) != 1)
	{
		fclose(file);
		return ERROR_FILE_NOT_FOUND;
	}
	if (lpType != NULL)
	{
		*lpType = type;
	}
	if (lpData != NULL)
	{
		if (*lpcbData < size)
		{
			result = ERROR_MORE_DATA;
		}
		else if (fread(lpData, 1, (size_t)size, file) != (size_t)size)
		{
			result = ERROR_FILE_NOT_FOUND;
		}
	}
	*lpcbData = (int32_t)size;
	fclose(file);
	return result;
}

int RegSetValueEx(uint32_t hKey, const char *lpValueName, int32_t reserved, int32_t dwType, const uint8_t *lpData, int32_t cbData)
{
	char path[4096];
	int ok;
	FILE *file;

	if (KeyPath(hKey, lpValueName, path, sizeof(path)) != 0)
	{
		return ERROR_INVALID_HANDLE;
	}
	file = fopen(path, "wb");
	if (file == NULL)
	{
		return ERROR_FILE_NOT_FOUND;
	}
	ok = fwrite(&dwType, sizeof(dwType), 1, file) == 1 && (cbData == 0 || fwrite(lpData, 1, (size_t)cbData, file) == (size_t)cbData);
	return (fclose(file) == 0 && ok) ? ERROR_SUCCESS : ERROR_FILE_NOT_FOUND;
}

int PlaySound(const void *pszSound, void *hmod, int32_t fdwSound)
{
	return 1;
}
