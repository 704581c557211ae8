namespace PELDEBEX.ServerCluster.Object
{
    /// <summary>The kind of a relation between two entities.</summary>
    public enum EntityRelationType
    {
        None = 0,

        /// <summary>A contact referenced by another contact.</summary>
        Reference = 1,
        Custom = Reference,
        Drc = Reference,

        /// <summary>A contact linked to a project.</summary>
        Link = 2,
        Related = Link,
        Visibility = Link,

        /// <summary>A contact belonging to a company or a category.</summary>
        OrganizationPerson = 3,
        EMPLOYMENT = OrganizationPerson,

        /// <summary>An entity owning another one (e.g. an opportunity and its contact).</summary>
        Owner = 4
    }
}
