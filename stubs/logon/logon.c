/* Stand-in for Windows logon (advapi32's LogonUser, kernel32's CloseHandle), which these
   machines lack. LogonUser checks a local account of this machine: the user name, plain or as
   MACHINE\user, and the password against its hash in the shadow file. The token it hands back
   is the account's uid, which is how Mono's WindowsIdentity reads a token. */
#include <crypt.h>
#include <errno.h>
#include <pwd.h>
#include <shadow.h>
#include <stdint.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

#define ERROR_LOGON_FAILURE 1326

int LogonUser(const char *userName, const char *domain, const char *password,
	int logonType, int logonProvider, intptr_t *token)
{
	const char *slash = strchr(userName, '\\');
	if (slash) {
		char host[256] = "";
		size_t length = slash - userName;
		gethostname(host, sizeof host - 1);
		host[strcspn(host, ".")] = '\0';
		if (strlen(host) != length || strncasecmp(host, userName, length) != 0)
			goto failed;
		userName = slash + 1;
	}
	struct passwd *account = getpwnam(userName);
	struct spwd *shadow = getspnam(userName);
	if (account && shadow) {
		const char *hash = crypt(password, shadow->sp_pwdp);
		if (hash && strcmp(hash, shadow->sp_pwdp) == 0) {
			*token = account->pw_uid;
			return 1;
		}
	}
failed:
	errno = ERROR_LOGON_FAILURE;
	return 0;
}

int CloseHandle(intptr_t handle)
{
	return 1;
}
