<?xml version="1.0"?>
<!-- Stand-in for Sandcastle's TocToChmContents.xsl: the HTML Help contents file (sitemap form)
     from toc.xml. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html"/>
  <xsl:template match="/"><HTML><BODY><UL><xsl:apply-templates select="topics/topic"/></UL></BODY></HTML></xsl:template>
  <xsl:template match="topic">
    <LI><OBJECT type="text/sitemap"><param name="Name" value="{@title}"/><param name="Local" value="html/{@file}.htm"/></OBJECT></LI>
    <xsl:if test="topic"><UL><xsl:apply-templates select="topic"/></UL></xsl:if>
  </xsl:template>
</xsl:stylesheet>
