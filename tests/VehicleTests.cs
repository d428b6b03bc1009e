public class VehicleTests {}
