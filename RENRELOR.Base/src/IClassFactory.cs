/*
 * Declares a contract that takes a formula string and returns a string.
 */
namespace RENRELOR.Base
{
    public interface IClassFactory
    {
        string Create(string Formula);
    }
}
