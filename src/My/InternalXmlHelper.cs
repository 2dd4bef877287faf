/*
 * Static helpers that read and write the value or an attribute of an XElement, or of the first
 * element of a sequence, and that manage namespace declaration attributes.
 * CreateNamespaceAttribute tags each declaration it makes with its XNamespace as an annotation.
 * The RemoveNamespaceAttributes overloads later look only at declarations carrying that tag. A
 * tagged declaration is dropped when the same prefix is already bound to the same namespace
 * object, left alone when that prefix is bound elsewhere, and otherwise moved into a shared list.
 * Later elements are then checked against that list, so the order in which elements are processed
 * decides which declarations survive.
 */
namespace My {
    
    
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    sealed partial class InternalXmlHelper {
        
        /// <summary>
        /// Private and empty, so the class is only used through its static members.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        private InternalXmlHelper() {
        }
        
        /// <summary>
        /// Returns the Value of the first element only; an empty sequence yields null.
        /// </summary>
        public static string get_Value(global::System.Collections.Generic.IEnumerable<global::System.Xml.Linq.XElement> source) {
            foreach (global::System.Xml.Linq.XElement item in source) {
                return item.Value;
            }
            return null;
        }
        
        /// <summary>
        /// Writes only the first element and stops; an empty sequence changes nothing.
        /// </summary>
        public static void set_Value(global::System.Collections.Generic.IEnumerable<global::System.Xml.Linq.XElement> source, string value) {
            foreach (global::System.Xml.Linq.XElement item in source) {
                item.Value = value;
                break;
            }
        }
        
        /// <summary>
        /// The explicit string conversion of XAttribute gives null when the first element lacks the
        /// attribute, so both a missing attribute and an empty sequence return null.
        /// </summary>
        public static string get_AttributeValue(global::System.Collections.Generic.IEnumerable<global::System.Xml.Linq.XElement> source, global::System.Xml.Linq.XName name) {
            foreach (global::System.Xml.Linq.XElement item in source) {
                return ((string)(item.Attribute(name)));
            }
            return null;
        }
        
        /// <summary>
        /// Only the first element is changed; passing null as value makes SetAttributeValue remove
        /// the attribute instead of setting it.
        /// </summary>
        public static void set_AttributeValue(global::System.Collections.Generic.IEnumerable<global::System.Xml.Linq.XElement> source, global::System.Xml.Linq.XName name, string value) {
            foreach (global::System.Xml.Linq.XElement item in source) {
                item.SetAttributeValue(name, value);
                break;
            }
        }
        
        /// <summary>
        /// Returns null when the attribute is absent, through the same string conversion.
        /// </summary>
        public static string get_AttributeValue(global::System.Xml.Linq.XElement source, global::System.Xml.Linq.XName name) {
            return ((string)(source.Attribute(name)));
        }
        
        /// <summary>
        /// A null value removes the attribute.
        /// </summary>
        public static void set_AttributeValue(global::System.Xml.Linq.XElement source, global::System.Xml.Linq.XName name, string value) {
            source.SetAttributeValue(name, value);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public static global::System.Xml.Linq.XAttribute CreateAttribute(global::System.Xml.Linq.XName name, object value) {
            // A null value yields no attribute at all rather than one with an empty value.
            if ((value == null)) {
                return null;
            }
            return new global::System.Xml.Linq.XAttribute(name, value);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public static global::System.Xml.Linq.XAttribute CreateNamespaceAttribute(global::System.Xml.Linq.XName name, global::System.Xml.Linq.XNamespace ns) {
            global::System.Xml.Linq.XAttribute attribute = new global::System.Xml.Linq.XAttribute(name, ns.NamespaceName);
            // The XNamespace annotation is the tag that RemoveNamespaceAttributes looks for;
            // declarations without it are never removed or moved.
            attribute.AddAnnotation(ns);
            return attribute;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public static object RemoveNamespaceAttributes(string[] inScopePrefixes, global::System.Xml.Linq.XNamespace[] inScopeNs, global::System.Collections.Generic.List<global::System.Xml.Linq.XAttribute> attributes, object obj) {
            // An XElement goes to the element overload, any other IEnumerable to the lazy sequence
            // overload; null or anything else is returned unchanged.
            if (!object.ReferenceEquals(obj, null)) {
                var element = (obj as global::System.Xml.Linq.XElement);
                if (!object.ReferenceEquals(element, null)) {
                    return InternalXmlHelper.RemoveNamespaceAttributes(inScopePrefixes, inScopeNs, attributes, element);
                }
                var sequence = (obj as global::System.Collections.IEnumerable);
                if (!object.ReferenceEquals(sequence, null)) {
                    return InternalXmlHelper.RemoveNamespaceAttributes(inScopePrefixes, inScopeNs, attributes, sequence);
                }
            }
            return obj;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public static global::System.Xml.Linq.XElement RemoveNamespaceAttributes(string[] inScopePrefixes, global::System.Xml.Linq.XNamespace[] inScopeNs, global::System.Collections.Generic.List<global::System.Xml.Linq.XAttribute> attributes, global::System.Xml.Linq.XElement e) {
            if (!object.ReferenceEquals(e, null)) {
                // Walks the attribute chain by hand so that the current attribute can be removed
                // during the walk.
                global::System.Xml.Linq.XAttribute attribute = e.FirstAttribute;
                while (!object.ReferenceEquals(attribute, null)) {
                    // Taken before any Remove, because a removed attribute no longer links to the
                    // rest of the element's attributes.
                    global::System.Xml.Linq.XAttribute nextAttribute = attribute.NextAttribute;
                    if (attribute.IsNamespaceDeclaration) {
                        global::System.Xml.Linq.XNamespace ns = attribute.Annotation<global::System.Xml.Linq.XNamespace>();
                        // For a declaration such as xmlns:a, LocalName is the prefix "a".
                        string prefix = attribute.Name.LocalName;
                        if (!object.ReferenceEquals(ns, null)) {
                            // The two arrays are read in parallel: inScopeNs[i] is the namespace
                            // bound to inScopePrefixes[i].
                            if (((inScopePrefixes != null) 
                                        && (inScopeNs != null))) {
                                int lastPrefix = inScopePrefixes.Length - 1;
                                for (int i = 0; i <= lastPrefix; i = checked(i + 1)) {
                                    if (prefix.Equals(inScopePrefixes[i])) {
                                        // Namespaces are compared by reference, so the declaration
                                        // only goes when it carries the very same XNamespace
                                        // object. Example: prefixes ["a"] with namespaces [A]
                                        // removes an xmlns:a tagged A, while namespaces [B] keeps
                                        // it.
                                        if (ReferenceEquals(ns, inScopeNs[i])) {
                                            attribute.Remove();
                                        }
                                        // Clearing the variable marks the declaration as handled,
                                        // so the list checks below are skipped whether it was
                                        // removed or kept.
                                        attribute = null;
                                        break;
                                    }
                                }
                            }
                            // Reached only for a tagged declaration whose prefix is not in scope.
                            if (!object.ReferenceEquals(attribute, null)) {
                                if (!object.ReferenceEquals(attributes, null)) {
                                    int lastAttribute = attributes.Count - 1;
                                    for (int i = 0; i <= lastAttribute; i = checked(i + 1)) {
                                        global::System.Xml.Linq.XAttribute current = attributes[i];
                                        string currentPrefix = current.Name.LocalName;
                                        global::System.Xml.Linq.XNamespace currentNs = current.Annotation<global::System.Xml.Linq.XNamespace>();
                                        // Entries are matched by prefix, and only entries that
                                        // carry a namespace annotation count.
                                        if (!object.ReferenceEquals(currentNs, null) && prefix.Equals(currentPrefix)) {
                                            if (ReferenceEquals(ns, currentNs)) {
                                                attribute.Remove();
                                            }
                                            attribute = null;
                                            break;
                                        }
                                    }
                                }
                                // A first-seen prefix is moved off the element into the list.
                                // Example: two sibling elements each declaring xmlns:a tagged A:
                                // the first declaration is moved, and the second is then removed
                                // through the list check above.
                                if (!object.ReferenceEquals(attribute, null)) {
                                    attribute.Remove();
                                    attributes.Add(attribute);
                                }
                            }
                        }
                    }
                    attribute = nextAttribute;
                }
            }
            return e;
        }
        
        /// <summary>
        /// Lazy: each item is processed as the result is enumerated, elements through
        /// ProcessXElement for a sequence of XElement, any item through ProcessObject otherwise.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public static global::System.Collections.IEnumerable RemoveNamespaceAttributes(string[] inScopePrefixes, global::System.Xml.Linq.XNamespace[] inScopeNs, global::System.Collections.Generic.List<global::System.Xml.Linq.XAttribute> attributes, global::System.Collections.IEnumerable obj) {
            // Nothing runs here except building the closure; removals and list additions happen
            // only as the result is enumerated, and again on every enumeration.
            if (!object.ReferenceEquals(obj, null)) {
                var closure = new RemoveNamespaceAttributesClosure(inScopePrefixes, inScopeNs, attributes);
                // A typed element sequence maps each item through ProcessXElement, keeping the
                // XElement item type.
                var elements = (obj as global::System.Collections.Generic.IEnumerable<global::System.Xml.Linq.XElement>);
                if (!object.ReferenceEquals(elements, null)) {
                    return global::System.Linq.Enumerable.Select(elements, closure.ProcessXElement);
                }
                // Any other sequence is viewed as objects, so non-element items pass through
                // unchanged.
                return global::System.Linq.Enumerable.Select(global::System.Linq.Enumerable.Cast<object>(obj), closure.ProcessObject);
            }
            return obj;
        }
        
        /// <summary>
        /// Carries the three arguments so that a method of this instance can act as the Select
        /// delegate.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private sealed class RemoveNamespaceAttributesClosure {
            
            /// <summary>
            /// These fields keep the caller's array and list references, so changes made through
            /// the list show up to the caller.
            /// </summary>
            private readonly string[] m_inScopePrefixes;
            
            private readonly global::System.Xml.Linq.XNamespace[] m_inScopeNs;
            
            private readonly global::System.Collections.Generic.List<global::System.Xml.Linq.XAttribute> m_attributes;
            
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            internal RemoveNamespaceAttributesClosure(string[] inScopePrefixes, global::System.Xml.Linq.XNamespace[] inScopeNs, global::System.Collections.Generic.List<global::System.Xml.Linq.XAttribute> attributes) {
                this.m_inScopePrefixes = inScopePrefixes;
                this.m_inScopeNs = inScopeNs;
                this.m_attributes = attributes;
            }
            
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            internal global::System.Xml.Linq.XElement ProcessXElement(global::System.Xml.Linq.XElement elem) {
                return InternalXmlHelper.RemoveNamespaceAttributes(this.m_inScopePrefixes, this.m_inScopeNs, this.m_attributes, elem);
            }
            
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            internal object ProcessObject(object obj) {
                // Only XElement items are processed; every other item is returned as it is.
                var element = (obj as global::System.Xml.Linq.XElement);
                if ((element != null)) {
                    return InternalXmlHelper.RemoveNamespaceAttributes(this.m_inScopePrefixes, this.m_inScopeNs, this.m_attributes, element);
                }
                return obj;
            }
        }
    }
}
