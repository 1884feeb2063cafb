using System;
using System.Linq;
using System.Linq.Expressions;

public static class PredicateBuilder
{
    /// <summary>
    /// Creates a predicate that evaluates to true.
    /// </summary>
    public static Expression<Func<T, bool>> True<T>()
    {
        // The parameter is never used by the body. True is the neutral start for a chain of And
        // calls, since true AND p equals p.
        ParameterExpression f = Expression.Parameter(typeof(T), "f");
        return Expression.Lambda<Func<T, bool>>(Expression.Constant(true, typeof(bool)), f); //predicate
    }

    /// <summary>
    /// Creates a predicate that evaluates to false.
    /// </summary>
    public static Expression<Func<T, bool>> False<T>()
    {
        // The neutral start for a chain of Or calls, since false OR p equals p.
        ParameterExpression f = Expression.Parameter(typeof(T), "f");
        return Expression.Lambda<Func<T, bool>>(Expression.Constant(false, typeof(bool)), f); //predicate
    }

    /// <summary>
    /// Combines two predicates with a logical OR.
    /// </summary>
    public static Expression<Func<T, bool>> Or<T>
    (
        this Expression<Func<T, bool>> expr1,
        Expression<Func<T, bool>> expr2
    )
    {
        // expr2 is invoked with expr1's parameter instead of having its body rewritten, so the
        // result keeps expr1's parameter list.
        InvocationExpression invokeExpr = Expression.Invoke
        (
            expr2, expr1.Parameters.Cast<Expression>()
        );

        // OrElse short-circuits, so expr2 runs only when expr1 is false.
        return Expression.Lambda<Func<T, bool>>
        (
            Expression.OrElse(expr1.Body, invokeExpr), expr1.Parameters
        );
    }

    /// <summary>
    /// Combines two predicates with a logical AND.
    /// </summary>
    public static Expression<Func<T, bool>> And<T>
    (
        this Expression<Func<T, bool>> expr1,
        Expression<Func<T, bool>> expr2
    )
    {
        InvocationExpression invokeExpr = Expression.Invoke
        (
            expr2, expr1.Parameters.Cast<Expression>()
        );

        // AndAlso short-circuits, so expr2 runs only when expr1 is true.
        return Expression.Lambda<Func<T, bool>>
        (
            Expression.AndAlso(expr1.Body, invokeExpr), expr1.Parameters
        );
    }
}
