using Newtonsoft.Json;
using UnityEngine;

namespace Drarelin
{
    public class SocialService : Service
    {
        public SocialService(ServiceManager serviceManager) : base(serviceManager)
        {

        }

        public override void Initialize()
        {
            // GetService by name matches this field, so it must equal the key this class is
            // registered under.
            name = ServiceNames.SocialService;
            base.Initialize();

        }
    }

}
