/* Stand-in for the two Windows calls InstallTap makes before it installs: kernel32
   GetConsoleWindow and user32 ShowWindow. There is no console window to hide here. Mapped in
   InstallTap.exe.config with Mono's dllmap. */
void *GetConsoleWindow(void) { return 0; }
int ShowWindow(void *window, int command) { return 0; }
