/*
 * Security contracts. ITypedSecurity binds a BaseObject type through SetType<T> and reports it as
 * DataType. Three ISecurityValue extensions each add one read-only member: Material, Access or
 * Filter.
 */
using System;
using DevExpress.Xpo;
using Expand.Data.Objects;

namespace Expand.Security
{
    public interface ITypedSecurity
    {
        void SetType<T>() where T : BaseObject;
        Type DataType { get; }
    }

    public interface ISecurityMaterial : ISecurityValue
    {
        MaterialSecurityGroup Material { get; }
    }

    public interface ISecurityAccess : ISecurityValue
    {
        AccessSecurityGroup Access { get; }
    }

    public interface ISecurityFilter : ISecurityValue
    {
        DataFilterSecurityItem Filter { get; }
    }
}
