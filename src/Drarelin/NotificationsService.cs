/*
 * Registers a service under the notification service name, then runs base initialization.
 */
using UnityEngine;

namespace Drarelin
{
	public class NotificationsService : Service {

		public NotificationsService(ServiceManager serviceManager) : base(serviceManager) { }

		public override void Initialize() {
			name = ServiceNames.NotificationService;
			base.Initialize ();
		}

	}
}
