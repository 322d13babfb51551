/*
 * Declares a callback delegate taking no arguments and returning nothing.
 */
namespace Zenrolor.Basic
{
    public delegate void CallBackDelegate();
}
