/*
 * Returns the comments for the given entity by passing it straight to CommentOps, from an object
 * derived from MarshalByRefObject.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;

// ReSharper disable once CheckNamespace
namespace PELDEBEX.ServerCluster.Application
{
    public class CommentDB : MarshalByRefObject, ICommentDB
    {
        public IList<Comment> GetComments(Object.Entity entity)
        {
            return CommentOps.GetComments(entity);
        }
    }
}
