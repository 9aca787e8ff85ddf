/*
 * Exposes the upload service through IInternalServices as a get-only property fixed at
 * construction.
 */
using DalraDor.Service.Interfaces;

namespace DalraDor.Service
{
    public class InternalServicesSingleton : IInternalServices
    {
        public InternalServicesSingleton(IUploadService uploadService)
        {
            UploadService = uploadService;
        }

        public IUploadService UploadService { get; }
    }
}
