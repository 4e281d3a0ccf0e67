<?xml version="1.0"?>
<!-- Stand-in for Sandcastle's createvstoc.xsl: the table of contents, each api nested under the
     namespace or type that holds it. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:key name="children" match="api" use="@parent"/>
  <xsl:template match="/"><topics><xsl:apply-templates select="//api[not(@parent)]"/></topics></xsl:template>
  <xsl:template match="api">
    <topic id="{@id}" file="{@file}" title="{@name}"><xsl:apply-templates select="key('children', @id)"/></topic>
  </xsl:template>
</xsl:stylesheet>
