/*
 * Stand-in for the native library that TransmitterWrapper binds, a host that commands other
 * runtimes and that can't be had here. It loads no runtime: SendCommand answers only Value
 * commands, whose result is their own payload, and refuses the rest; Activate plays the licence
 * server, which always refuses. Built by src/Ralvevex.Netcore.csproj.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define HEADER_LENGTH 11
#define RUNTIME_NAME_BYTE 0
#define COMMAND_TYPE_BYTE 10
#define VALUE_COMMAND_TYPE 0 /* CommandType.Value in src/Utils/CommandType.cs */

static char native_error[256] = "";
static unsigned char *response = NULL;
static int response_length = 0;
static char **routes = NULL;
static int routes_count = 0;

int Activate(const char *email, const char *licence_key, const char *proxy_host,
             const char *proxy_user_name, const char *proxy_user_password)
{
    snprintf(native_error, sizeof native_error, "The licence server refused the activation");
    return -1;
}

int SendCommand(const unsigned char *message, int length)
{
    if (length < HEADER_LENGTH)
    {
        snprintf(native_error, sizeof native_error, "A message of %d bytes has no header", length);
        return -1;
    }
    if (message[COMMAND_TYPE_BYTE] != VALUE_COMMAND_TYPE)
    {
        snprintf(native_error, sizeof native_error, "Runtime %d is not loaded here",
                 message[RUNTIME_NAME_BYTE]);
        return -2;
    }
    unsigned char *copy = malloc(length);
    if (copy == NULL)
    {
        snprintf(native_error, sizeof native_error, "Out of memory");
        return -3;
    }
    memcpy(copy, message, length);
    free(response);
    response = copy;
    response_length = length;
    return length;
}

int ReadResponse(unsigned char *buffer, int length)
{
    memcpy(buffer, response, length < response_length ? length : response_length);
    return 0;
}

int RegisterOptimizedRoute(const char *name)
{
    char **grown = realloc(routes, (routes_count + 1) * sizeof *routes);
    if (grown == NULL)
    {
        return -1;
    }
    routes = grown;
    routes[routes_count++] = strdup(name);
    return 0;
}

const char *GetNativeError(void)
{
    return native_error;
}
