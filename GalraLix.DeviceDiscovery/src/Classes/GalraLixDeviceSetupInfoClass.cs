/*
 * A setup-info record whose identity is its ProductId alone. Two instances with the same ID are
 * equal whatever their IsPresent and IsInstalled flags, which lets Distinct in the discovery
 * service fold duplicates into one.
 */
namespace GarriVel.GalraLix.DeviceDiscovery.Classes
{
    public class GalraLixDeviceSetupInfoClass : GalraLixDeviceSetupInfo
    {
        public string ProductId { get; set; }
        public bool IsPresent { get; set; }
        public bool IsInstalled { get; set; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Exact type check, so an instance of a subclass never equals this class even with the
            // same ID.
            if (obj.GetType() != typeof(GalraLixDeviceSetupInfoClass))
            {
                return false;
            }

            return Equals((GalraLixDeviceSetupInfoClass)obj);
        }

        public bool Equals(GalraLixDeviceSetupInfoClass obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Static object.Equals handles nulls: two null IDs are equal, while a null ID and a
            // non-null ID are not.
            return Equals(obj.ProductId, ProductId);
        }

        public override int GetHashCode()
        {
            // A null ID hashes to 0, consistent with two null IDs being equal.
            if (ProductId == null)
            {
                return 0;
            }
            return ProductId.GetHashCode();
        }
    }
}
