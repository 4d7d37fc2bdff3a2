/* Stand-ins for coredll's window and input functions. PostMessage hands a message for a window
   to the managed Microsoft.WindowsCE.Forms.MessageWindow stand-in, which registers its callback
   here and says which message it is handling; SendInput takes the keyboard input the BRI reader sends when its center trigger is pulled. */
#include <stdint.h>

typedef void (*post_callback)(intptr_t hwnd, int msg, intptr_t wparam, intptr_t lparam);
static post_callback post;

void standin_set_post_callback(post_callback callback) { post = callback; }

/* The wParam of the message that the MessageWindow stand-in is handling on this thread, for a
   stand-in function that its WndProc calls. */
static __thread intptr_t delivering;
void standin_set_delivering(intptr_t wparam) { delivering = wparam; }
intptr_t standin_delivering(void) { return delivering; }

int PostMessage(intptr_t hwnd, int msg, intptr_t wparam, intptr_t lparam)
{
    if (!post || !hwnd) return 0;
    post(hwnd, msg, wparam, lparam);
    return 1;
}

/* Stand-in for coredll's SendInput: the device has no keyboard queue here; every input is taken. */
unsigned SendInput(unsigned count, const void *inputs, int size) { return size > 0 ? count : 0; }
