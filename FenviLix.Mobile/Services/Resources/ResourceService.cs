/*
 * Looks up an object by key in the current application's resource dictionary and returns the
 * stored value, or throws an Exception naming the key when it is absent.
 */
using FenviLix.Mobile.Services.ApplicationService;
using System;

namespace FenviLix.Mobile.Services.Resources
{
    public class ResourceService : IResourceService
    {
        private readonly IApplicationService _applicationService;

        public ResourceService(IApplicationService applicationService)
        {
            _applicationService = applicationService;
        }

        public object GetResource(string resourceKey)
        {
            if (_applicationService.GetCurrentApplication().Resources.TryGetValue(resourceKey, out object resource))
            {
                return resource;
            }
            throw new Exception($"Resource key {resourceKey} not found");
        }
    }
}
