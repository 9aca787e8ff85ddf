/*
 * Empty subclass that inherits all behaviour of DocumentPayloadParam.
 */
using ElviDex.Public.Grasshopper;
using Grasshopper.Kernel.Data;

namespace DalraDor
{
    public class DocumentPayloadParam_Inherited : DocumentPayloadParam
    {
    }
}
