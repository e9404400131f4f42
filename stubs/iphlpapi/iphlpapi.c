/*
 * Stand-in for the Windows IP Helper API (iphlpapi.dll) on Linux, for Mono's DllImport("iphlpapi.dll").
 * Implements GetExtendedTcpTable (AF_INET, TCP_TABLE_OWNER_PID_ALL) and GetExtendedUdpTable
 * (AF_INET, UDP_TABLE_OWNER_PID) from /proc/net/tcp and /proc/net/udp, with the Windows row layouts
 * and MIB_TCP_STATE numbers; each socket's owning PID is found by its inode under /proc/<pid>/fd.
 * Build: gcc -shared -fPIC -O2 -o libiphlpapi.so iphlpapi.c
 */
#include <arpa/inet.h>
#include <ctype.h>
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define NO_ERROR 0u
#define ERROR_INSUFFICIENT_BUFFER 122u
#define ERROR_INVALID_PARAMETER 87u
#define ERROR_NOT_SUPPORTED 50u
#define AF_INET_WIN 2
#define TCP_TABLE_OWNER_PID_ALL 5
#define UDP_TABLE_OWNER_PID 1

/* Linux TCP states 1..11 (ESTABLISHED..CLOSING) as MIB_TCP_STATE numbers */
static const uint32_t tcp_state[12] = { 0, 5, 3, 4, 6, 7, 11, 1, 8, 10, 2, 9 };

struct sock_row { uint32_t laddr, lport, raddr, rport, state; unsigned long inode; };

/* reads /proc/net/<name>; returns the number of rows, *rows malloc'd */
static int read_proc(const char *path, struct sock_row **rows)
{
    FILE *f = fopen(path, "r");
    char line[512];
    int n = 0, cap = 0;
    *rows = NULL;
    if (!f)
        return 0;
    if (fgets(line, sizeof line, f)) /* the header */
    while (fgets(line, sizeof line, f)) {
        struct sock_row r;
        unsigned int la, lp, ra, rp, st;
        if (sscanf(line, " %*d: %x:%x %x:%x %x %*s %*s %*s %*d %*d %lu", &la, &lp, &ra, &rp, &st, &r.inode) != 6)
            continue;
        r.laddr = la; /* printed as the in-memory (network order) word */
        r.raddr = ra;
        r.lport = htons((uint16_t)lp); /* printed in host order; Windows keeps network order */
        r.rport = htons((uint16_t)rp);
        r.state = st < 12 ? tcp_state[st] : 0;
        if (n == cap) {
            struct sock_row *more = realloc(*rows, (cap = cap ? 2 * cap : 64) * sizeof **rows);
            if (!more) break;
            *rows = more;
        }
        (*rows)[n++] = r;
    }
    fclose(f);
    return n;
}

/* the PID whose open files include socket:[inode], or 0 */
static void find_pids(struct sock_row *rows, int n, uint32_t *pids)
{
    DIR *proc = opendir("/proc");
    struct dirent *p;
    memset(pids, 0, n * sizeof *pids);
    if (!proc)
        return;
    while ((p = readdir(proc))) {
        char dir[300], link[600], target[64];
        DIR *fds;
        struct dirent *fd;
        if (!isdigit((unsigned char)p->d_name[0]))
            continue;
        snprintf(dir, sizeof dir, "/proc/%s/fd", p->d_name);
        if (!(fds = opendir(dir)))
            continue;
        while ((fd = readdir(fds))) {
            unsigned long inode;
            ssize_t len;
            snprintf(link, sizeof link, "%s/%s", dir, fd->d_name);
            len = readlink(link, target, sizeof target - 1);
            if (len <= 0)
                continue;
            target[len] = 0;
            if (sscanf(target, "socket:[%lu]", &inode) != 1)
                continue;
            for (int i = 0; i < n; i++)
                if (rows[i].inode == inode && !pids[i])
                    pids[i] = (uint32_t)atoi(p->d_name);
        }
        closedir(fds);
    }
    closedir(proc);
}

/* fills the Windows table: DWORD dwNumEntries, then rows of row_dwords DWORDs */
static uint32_t fill_table(const char *path, int tcp, void *table, uint32_t *size, uint32_t af, int table_class, int served_class)
{
    struct sock_row *rows;
    int n;
    if (!size)
        return ERROR_INVALID_PARAMETER;
    if (af != AF_INET_WIN || table_class != served_class)
        return ERROR_NOT_SUPPORTED;
    n = read_proc(path, &rows);
    int row_dwords = tcp ? 6 : 3;
    uint32_t need = (uint32_t)(4 + n * row_dwords * 4);
    uint32_t *out = table, *pids;
    if (!table || *size < need) {
        *size = need + 16 * row_dwords * 4; /* room for a few new sockets */
        free(rows);
        return ERROR_INSUFFICIENT_BUFFER;
    }
    pids = calloc(n ? n : 1, sizeof *pids);
    find_pids(rows, n, pids);
    out[0] = (uint32_t)n;
    for (int i = 0; i < n; i++) {
        uint32_t *w = out + 1 + i * row_dwords;
        if (tcp) {
            w[0] = rows[i].state; w[1] = rows[i].laddr; w[2] = rows[i].lport;
            w[3] = rows[i].raddr; w[4] = rows[i].rport; w[5] = pids[i];
        } else {
            w[0] = rows[i].laddr; w[1] = rows[i].lport; w[2] = pids[i];
        }
    }
    free(pids);
    free(rows);
    return NO_ERROR;
}

uint32_t GetExtendedTcpTable(void *table, uint32_t *size, int order, uint32_t af, int table_class, uint32_t reserved)
{
    (void)order; (void)reserved;
    return fill_table("/proc/net/tcp", 1, table, size, af, table_class, TCP_TABLE_OWNER_PID_ALL);
}

uint32_t GetExtendedUdpTable(void *table, uint32_t *size, int order, uint32_t af, int table_class, uint32_t reserved)
{
    (void)order; (void)reserved;
    return fill_table("/proc/net/udp", 0, table, size, af, table_class, UDP_TABLE_OWNER_PID);
}
