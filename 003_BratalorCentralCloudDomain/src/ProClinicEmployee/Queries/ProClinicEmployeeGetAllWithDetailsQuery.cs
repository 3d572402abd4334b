/*
 * Wraps a get-all employee query; with nullable checks off, Query may be left null.
 */
namespace Bratalor.Central.Cloud.Domain.ProClinicEmployee.Queries;

#nullable disable
public class ProClinicEmployeeGetAllWithDetailsQuery
{
    public ProClinicEmployeeGetAllQuery Query { get; set; }
}
