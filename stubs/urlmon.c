/* Stand-in for Windows' urlmon.dll, which Mono lacks: built as liburlmon.so beside the exe.
   UrlMkSetSessionOption sets the WebBrowser control's session options (the user agent);
   there is no such browser session here, so it only reports success (S_OK). */
int UrlMkSetSessionOption(int option, const char *value, int length, int reserved)
{
	return 0;
}
