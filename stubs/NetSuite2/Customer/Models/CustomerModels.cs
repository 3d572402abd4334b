// Stand-in for the NetSuite service (Bratalor.NetSuite2.Domain client): the customer record as the code sends and reads it.
using Bratalor.NetSuite2.Domain.Common.Models;

namespace Bratalor.NetSuite2.Domain.Customer.Models;

public class CustomerModel
{
    public string Id { get; set; }
    public string CompanyName { get; set; }
    public bool IsPerson { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public string Custentity_chargify_cust_id { get; set; }
    public NsResourceModel Subsidiary { get; set; }
    public NsResourceModel Currency { get; set; }
    public List<CustomerCurrencyListElementModel> CurrencyList { get; set; }
    public List<CustomerAddressBookElementModel> AddressBook { get; set; }
}

public class CustomerCurrencyListElementModel
{
    public NsResourceModel Currency { get; set; }
}

public class CustomerAddressBookElementModel
{
    public string InternalId { get; set; }
    public bool DefaultShipping { get; set; }
    public bool DefaultBilling { get; set; }
    public CustomerAddressBookAddressBookAddressModel AddressBookAddress { get; set; }
}

// No caller reads a member; the address lines are what an address book entry carries.
public class CustomerAddressBookAddressBookAddressModel
{
    public string Addr1 { get; set; }
    public string Addr2 { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string Zip { get; set; }
    public string Country { get; set; }
}
