/* Stand-in for OpenVPN's openvpn.exe: no tunnel is made. It takes
   [--dhcp-option DNS <ip>] --config "<file>", reads the config's remote line and writes, a line at
   a time, what a client that reached that peer prints; then it stays until it is killed. Native,
   so that its process is found by the name openvpn, as the real one is. */
#include <stdio.h>
#include <string.h>
#include <unistd.h>

int main(int argc, char **argv)
{
    const char *config = NULL;
    char line[1024], host[256] = "", port[16] = "1194";
    FILE *file;
    int i;
    for (i = 1; i + 1 < argc; i++)
        if (strcmp(argv[i], "--config") == 0)
            config = argv[i + 1];
    file = config ? fopen(config, "r") : NULL;
    while (file && fgets(line, sizeof line, file))
        if (sscanf(line, " remote %255s %15s", host, port) >= 1)
            break;
    if (file)
        fclose(file);
    setvbuf(stdout, NULL, _IOLBF, 0);
    if (host[0] == '\0') {
        printf("Options error: no usable config or remote line\nExiting due to fatal error\n");
        return 1;
    }
    printf("OpenVPN stand-in --config %s\n", config);
    printf("[server] Peer Connection Initiated with [AF_INET]%s:%s\n", host, port);
    printf("Initialization Sequence Completed\n");
    for (;;)
        pause();
}
