/*
 * Lists the authentication kinds: basic, token and none.
 */
namespace WelvoLio
{
    public enum authType
    {
       basic, token, none
    }
}
